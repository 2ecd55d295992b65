/*
 * Builds a design-time DbContext for EF Core tooling by starting a full generic host that uses
 * MigrationStartup, then resolving the context from a fresh service scope. The host and scope stay
 * in fields so that Dispose can release them, so CreateDbContext must run before Dispose.
 */
using System;
using Welnoro.CommonReferenceBooks.Migrate;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Welnoro.Common.Migration;

public class GenericContextFactory<TContext,TMigrationBase> : IDesignTimeDbContextFactory<TContext>, IDisposable where TContext: DbContext
{
    private IHost _host;
    private IServiceScope _workingScope;
    
    public TContext CreateDbContext(string[] args)
    {
        var builder = Host.CreateDefaultBuilder(args).ConfigureWebHostDefaults(webBuilder =>
        {
            webBuilder.UseStartup<MigrationStartup<TContext,TMigrationBase>>();
        });
        
        _host = builder.Build();
        _workingScope = _host.Services.CreateScope();
        // GetService returns null rather than throwing when TContext is not registered.
        return _workingScope.ServiceProvider.GetService<TContext>();
    }

    public void Dispose()
    {
        _workingScope.Dispose();
        _host.Dispose();
    }
}
