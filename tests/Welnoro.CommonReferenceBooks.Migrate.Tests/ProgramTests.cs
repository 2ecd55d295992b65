/*
 * Each test checks Main's exit code and captured console text, and the database test then queries
 * the created database directly. That database is dropped both before and after the run, so each
 * run starts from nothing and leaves nothing behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Npgsql;
using Xunit;

namespace Welnoro.CommonReferenceBooks.Migrate.Tests;

/// <summary>
/// Runs the migrator as its users do, through Program.Main, against PostgreSQL on localhost:5432.
/// Main sets Serilog's static logger, so these tests run one at a time in one class.
/// </summary>
public class ProgramTests
{
    /// <summary>
    /// Has no Database part, so it serves server-level commands such as DROP DATABASE and is
    /// extended with ";Database=..." for per-database checks.
    /// </summary>
    private const string Server = "Host=localhost;Port=5432;Username=postgres;Password=postgres";

    [Fact]
    public void NoArgumentsPrintsUsageAndFails()
    {
        var (exitCode, output) = Run();

        Assert.Equal(1, exitCode);
        Assert.Contains("DbDescription:Name=<db name>", output);
    }

    [Theory]
    [InlineData("ci", "ci_migrate_test")]
    [InlineData(null, "migrate_test")]
    public void MigratesDatabaseNamedFromEnvironmentAndName(string environment, string database)
    {
        var args = new List<string>
        {
            "DbDescription:Name=migrate_test", "DbDescription:Password=postgres", "DbDescription:Host=localhost",
            "DbDescription:Port=5432", "DbDescription:Username=postgres"
        };
        if (environment != null)
            args.Add("StartMetadata:Environment=" + environment);
        DropDatabase(database);
        try
        {
            var (exitCode, output) = Run(args.ToArray());
            Assert.Equal(0, exitCode);
            Assert.Contains("Migration succeed", output);
            // A second run finds the database up to date.
            Assert.Equal(0, Run(args.ToArray()).ExitCode);

            using var connection = new NpgsqlConnection(Server + ";Database=" + database);
            connection.Open();
            // to_regclass returns NULL instead of raising when the table is missing, and the inner
            // double quotes keep the mixed-case table name.
            using var command = new NpgsqlCommand("SELECT to_regclass('\"__EFMigrationsHistory\"') IS NOT NULL", connection);
            Assert.True((bool)command.ExecuteScalar());
        }
        finally
        {
            DropDatabase(database);
        }
    }

    [Fact]
    public void MissingDbDescriptionIsLoggedAndFails()
    {
        // Passing any argument avoids the usage path, but with no DbDescription keys the run fails
        // and Main logs a fatal error.
        var (exitCode, output) = Run("StartMetadata:Environment=ci");

        Assert.Equal(1, exitCode);
        Assert.Contains("Fatal error during execution", output);
    }

    private static (int ExitCode, string Output) Run(params string[] args)
    {
        // Console.Out is swapped before Main builds its console logger, so the asserted log text
        // lands in the StringWriter; the original writer is restored even if Main throws.
        var original = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            return (Program.Main(args), output.ToString());
        }
        finally
        {
            Console.SetOut(original);
        }
    }

    private static void DropDatabase(string database)
    {
        // Clearing the pools, together with WITH (FORCE), lets the drop go ahead even if earlier
        // connections to that database are still open.
        NpgsqlConnection.ClearAllPools();
        using var connection = new NpgsqlConnection(Server);
        connection.Open();
        using var command = new NpgsqlCommand($"DROP DATABASE IF EXISTS {database} WITH (FORCE)", connection);
        command.ExecuteNonQuery();
    }
}
