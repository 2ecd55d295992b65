using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Xunit;

namespace Welnoro.CommonReferenceBooks.Migrate.Tests;

public class CommonReferenceBooksContextFactoryTests
{
    /// <summary>
    /// As `dotnet ef` calls it: the context is on Npgsql, takes migrations from the runner's assembly,
    /// and ends with the factory.
    /// </summary>
    [Fact]
    public void CreatesNpgsqlContextWithRunnerMigrationsUntilDisposed()
    {
        var factory = new CommonReferenceBooksContextFactory();
        var context = factory.CreateDbContext(Array.Empty<string>());

        Assert.True(context.Database.IsNpgsql());
        Assert.Same(typeof(Program).Assembly, context.GetService<IMigrationsAssembly>().Assembly);

        factory.Dispose();
        Assert.Throws<ObjectDisposedException>(() => context.Model);
    }
}
