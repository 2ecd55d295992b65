/*
 * Applies pending EF Core migrations from a console runner. With no arguments it prints help and
 * returns 1. Otherwise it builds a host whose Startup registers TContext, resolves the context in
 * a scope, logs the known and applied migrations, then migrates. The int result is the exit code,
 * 0 on success and 1 on a caught failure. Serilog is flushed on every path.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Serilog;
using Environment = System.Environment;

namespace Welnoro.Common.Migration;

public class Migrator
{
    /// <typeparam name="TCaller">Caller - this is typeof(Program) of migration runner assembly</typeparam>
    /// <exception cref="StopTheHostException"></exception>
    public static int Run<TContext,TCaller>(string[] args) where TContext : DbContext
    {
        // Any non-empty argument list proceeds to migration, even if it holds no DbDescription
        // values.
        if (args.Length == 0)
        {
            MigrateInfo.PrintHelp<TCaller,TContext>();
            return 1;
        }
        try
        {
            var host = CreateHostBuilder<TContext,TCaller>(args).Build();
            Serilog.Log.Information("Migration started");
            using (var serviceScope = host.Services.CreateScope())
            {
                var context = serviceScope.ServiceProvider.GetRequiredService<TContext>();
                Log.Information("Existing migrations:"+Environment.NewLine+string.Join(Environment.NewLine, context.Database.GetMigrations()));
                Log.Information("Applied:"+Environment.NewLine+string.Join(Environment.NewLine, context.Database.GetAppliedMigrations()));
                // Migrate creates the database if it is missing, then applies each pending
                // migration in order.
                context.Database.Migrate();
                Serilog.Log.Information("Migration succeed");
            }
            return 0;
        }
        catch (Exception ex)
        {
            // StopTheHostException is matched by type name and rethrown unchanged, so it
            // propagates instead of becoming exit code 1.
            if (ex.GetType().Name.Equals("StopTheHostException", StringComparison.Ordinal))
                throw;
            Serilog.Log.Error("Fatal error during execution: " + ex.Message);
            return 1;
        }
        finally
        {
            // This runs on the rethrow path too, so buffered log events are written before the
            // exception leaves.
            Serilog.Log.CloseAndFlush();
        }
    }

    public static IHostBuilder CreateHostBuilder<TContext,TCaller>(string[] args) where TContext : DbContext => Host.CreateDefaultBuilder(args)
        .ConfigureWebHostDefaults(webBuilder =>
        {
            webBuilder.UseStartup<Startup<TContext,TCaller>>();
        }).UseSerilog();
}
