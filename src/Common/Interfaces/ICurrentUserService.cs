using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welnoro.Common.Interfaces;

/// <summary>
/// Gives the user on whose behalf the code runs.
/// </summary>
public interface ICurrentUserService
{
    Task<IReadOnlyCollection<Guid>> GetAllowedOrganisationIds(CancellationToken cancellationToken = new CancellationToken());

    ICurrentUser GetCurrentUser();
}
