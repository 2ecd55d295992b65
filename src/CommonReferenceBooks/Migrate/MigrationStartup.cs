/*
 * Registers services for the design-time host that GenericContextFactory builds. These are the
 * system user service and TContext on Npgsql, with snake_case names and migrations taken from
 * TMigrationType's assembly.
 */
using Welnoro.Common.Migration;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Npgsql.EntityFrameworkCore.PostgreSQL.Infrastructure;

namespace Welnoro.CommonReferenceBooks.Migrate;

public class MigrationStartup<TContext,TMigrationType> where TContext: DbContext
{
    public void ConfigureServices(IServiceCollection services)
    {
        services.AddSingleton<Welnoro.Common.Interfaces.ICurrentUserService, SystemUserService>();
        // Both context and options are scoped, so each scope gets its own instance;
        // GenericContextFactory resolves the context from such a scope.
        services.AddDbContext<TContext>(
            options => options.UseNpgsql(builder =>
                {
                    builder.MigrationsAssembly(typeof(TMigrationType).Assembly.FullName);
                }).UseSnakeCaseNamingConvention(),
            contextLifetime:ServiceLifetime.Scoped,
            optionsLifetime:ServiceLifetime.Scoped);
    }

    public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
    {
    }
}
