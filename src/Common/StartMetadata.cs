namespace Welnoro.Common;

/// <summary>
/// Start settings from the StartMetadata configuration section; Environment prefixes the database name.
/// </summary>
public class StartMetadata
{
    public string Environment { get; set; }
}
