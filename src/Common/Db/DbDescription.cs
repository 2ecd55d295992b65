namespace Welnoro.Common.Db;

/// <summary>
/// Where the database is and who connects to it; bound from the DbDescription configuration section.
/// </summary>
public record DbDescription(string Host, int Port, string Username, string Password, string Name);
