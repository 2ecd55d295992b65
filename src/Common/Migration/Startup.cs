/*
 * Registers the services a migration host needs: a fixed system user for ICurrentUserService, and
 * TContext through AddDatabase. Connection settings are bound from the DbDescription configuration
 * section. The database name is prefixed with StartMetadata's Environment, and migrations are
 * looked up in TMigrator's assembly. The request pipeline in Configure is left empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Serilog;
using Welnoro.Common.Db;
using Welnoro.Common.Interfaces;
using Npgsql.EntityFrameworkCore.PostgreSQL.Infrastructure;

namespace Welnoro.Common.Migration;

public class Startup<TContext,TMigrator> where TContext: DbContext
{
    private readonly IConfiguration _configuration;

    public Startup(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    public void ConfigureServices(IServiceCollection services)
    {              
        services.AddSingleton<ICurrentUserService, SystemUserService>();
        
        // Missing DbDescription section yields null and the next line then throws.
        var db = _configuration.GetSection(nameof(DbDescription)).Get<DbDescription>();
        
        // StartMetadata is optional: a missing section gives null, which the ?. below turns into a
        // skipped prefix.
        var startMeta = _configuration.GetSection(nameof(StartMetadata)).Get<StartMetadata>();
        // Empty parts are dropped before joining. For example, Environment "dev" with Name "books"
        // gives "dev_books", no Environment gives "books", and neither gives "".
        var dbDescription = new DbDescription(db.Host, db.Port, db.Username, db.Password, string.Join("_",new[]{startMeta?.Environment, db.Name }.Where(s => !String.IsNullOrEmpty(s))));
        
        // The logger factory sends EF Core logging both to Serilog and to the console.
        services.AddDatabase<TContext>(dbDescription, LoggerFactory.Create(builder => builder.AddSerilog().AddConsole()), builder =>
        {
            // EF looks for migration classes in TMigrator's assembly instead of the context's own
            // assembly.
            builder.MigrationsAssembly(typeof(TMigrator).Assembly.FullName);
        }, isAsyncConnect: true);
    }

    public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
    {
    }
}


internal class SystemUserService : ICurrentUserService
{
    public Task<IReadOnlyCollection<Guid>> GetAllowedOrganisationIds(CancellationToken cancellationToken = new CancellationToken())
    {
        throw new NotImplementedException();
    }

    public ICurrentUser GetCurrentUser()
    {            
        // Each call returns a new DefaultUser whose Id is Guid.Empty and whose Name is "System".
        return new DefaultUser();
    }

    private class DefaultUser : ICurrentUser
    {
        public Guid Id => Guid.Empty;
        public string Name => "System";
        public IReadOnlyCollection<string> AllowedOrganisations => throw new NotImplementedException();
        public Guid OrganisationId => throw new NotImplementedException();
        public IReadOnlyCollection<string> Roles => throw new NotImplementedException();
        public int PersonId { get => throw new NotImplementedException(); init => throw new NotImplementedException(); }
    }
}

public enum SwaggerUsage
{
    Local,
    Environment,
    None
}
