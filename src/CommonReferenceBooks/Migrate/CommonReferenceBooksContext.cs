using Microsoft.EntityFrameworkCore;

namespace Welnoro.CommonReferenceBooks.Migrate;

/// <summary>
/// The CommonReferenceBooks database that this runner migrates.
/// </summary>
public class CommonReferenceBooksContext : DbContext
{
    public CommonReferenceBooksContext(DbContextOptions<CommonReferenceBooksContext> options) : base(options)
    {
    }
}
