using System;
using System.Collections.Generic;

namespace Welnoro.Common.Interfaces;

/// <summary>
/// Identity of the user on whose behalf the code runs.
/// </summary>
public interface ICurrentUser
{
    Guid Id { get; }
    string Name { get; }
    IReadOnlyCollection<string> AllowedOrganisations { get; }
    Guid OrganisationId { get; }
    IReadOnlyCollection<string> Roles { get; }
    int PersonId { get; init; }
}
