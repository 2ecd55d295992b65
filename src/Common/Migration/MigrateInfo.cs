/*
 * Prints console help for the migration runner. The first part covers creating a migration with
 * dotnet ef, and the second covers applying migrations by running the built runner with
 * DbDescription settings. TProgram's namespace serves as both the runner folder and its dll name.
 * TContext's class name is the value passed to --context.
 */
using System;
using Welnoro.Common.Db;
using Microsoft.EntityFrameworkCore;

namespace Welnoro.Common.Migration;

public static class MigrateInfo
{
    public static void PrintHelp<TProgram,TContext>() where TContext : DbContext
    {
        Console.WriteLine("Database migration utility. Should be run BEFORE final branch merge, all changes should be committed as `Db migration commit`");
        Console.WriteLine("Usage:");
        Console.WriteLine("  - Creating migrations:");
        Console.WriteLine("    git reset --hard # this removes all uncommitted files, so be careful!");
        // A type in the global namespace has a null Namespace, which concatenates as an empty
        // string and leaves a bare "cd ".
        Console.WriteLine("    cd "+typeof(TProgram).Namespace+" # go to migrator folder");
        Console.WriteLine("    dotnet ef migrations add <MigrationName> --context "+typeof(TContext).Name+" [--verbose] # create migration name <MigrationName>");
        Console.WriteLine("    git add . && git commit -m \"Db migration\" # commit all changed files");
        Console.WriteLine("    git push # send to server");
        Console.WriteLine("");
        Console.WriteLine("  - Applying migrations (locally, PowerShell):");
        Console.WriteLine("    dotnet "+typeof(TProgram).Namespace+".dll `");        
        // nameof keeps each key matching a DbDescription property, so renaming a property also
        // updates the help. The Section:Key form is a command-line configuration path, which
        // Startup binds through GetSection(nameof(DbDescription)).
        Console.WriteLine($"      {nameof(DbDescription)}:{nameof(DbDescription.Name)}=<db name> `");
        Console.WriteLine($"      {nameof(DbDescription)}:{nameof(DbDescription.Password)}=<password> `");
        Console.WriteLine($"      {nameof(DbDescription)}:{nameof(DbDescription.Host)}=<db host> `");
        Console.WriteLine($"      {nameof(DbDescription)}:{nameof(DbDescription.Port)}=<db port> `");
        Console.WriteLine($"      {nameof(DbDescription)}:{nameof(DbDescription.Username)}=<admin db user> `");                        
        Console.WriteLine("    Backticks (`) used as line continuation and may be omitted in case of single line.");            
        Console.WriteLine("    Mandatory arguments are all from "+nameof(DbDescription)+" type.");
    }
}
