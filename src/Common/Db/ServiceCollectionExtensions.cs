/*
 * Builds a PostgreSQL connection string from a DbDescription and registers an EF Core context that
 * uses it. The context also maps names to snake_case and logs through the caller's logger factory.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Npgsql;
using Npgsql.EntityFrameworkCore.PostgreSQL.Infrastructure;

namespace Welnoro.Common.Db;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers TContext on PostgreSQL described by dbDescription, with snake_case names and the given
    /// logger factory; npgsqlOptionsAction is handed on to UseNpgsql.
    /// </summary>
    public static IServiceCollection AddDatabase<TContext>(this IServiceCollection services, DbDescription dbDescription, ILoggerFactory loggerFactory, Action<NpgsqlDbContextOptionsBuilder> npgsqlOptionsAction, bool isAsyncConnect) where TContext : DbContext
    {
        // The builder quotes each value as needed, so a password containing ';' or '=' still
        // yields one well-formed connection string.
        var connectionString = new NpgsqlConnectionStringBuilder
        {
            Host = dbDescription.Host,
            Port = dbDescription.Port,
            Username = dbDescription.Username,
            Password = dbDescription.Password,
            Database = dbDescription.Name
        }.ConnectionString;
        // AddDbContext keeps this lambda and runs it when the context's options are resolved, not
        // here; it captures the finished connection string.
        return services.AddDbContext<TContext>(options => options
            .UseNpgsql(connectionString, npgsqlOptionsAction)
            .UseSnakeCaseNamingConvention()
            .UseLoggerFactory(loggerFactory));
    }
}
