using Serilog;
using Welnoro.Common.Migration;

namespace Welnoro.CommonReferenceBooks.Migrate;

public class Program
{
    public static int Main(string[] args)
    {
        // Migrator logs through Serilog's static logger and closes it when done.
        Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();
        return Migrator.Run<CommonReferenceBooksContext, Program>(args);
    }
}
