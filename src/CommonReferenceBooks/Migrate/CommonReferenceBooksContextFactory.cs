using Welnoro.Common.Migration;

namespace Welnoro.CommonReferenceBooks.Migrate;

/// <summary>
/// Design-time factory that EF Core's tools find for `dotnet ef migrations add`.
/// </summary>
public class CommonReferenceBooksContextFactory : GenericContextFactory<CommonReferenceBooksContext, Program>
{
}
