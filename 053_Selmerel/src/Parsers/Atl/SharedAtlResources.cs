namespace Selmerel.Parsers.Atl;

/// <summary>
/// Words shared by the descriptions of the read commands.
/// </summary>
public static class SharedAtlResources
{
    public const string Read = "read";
    public const string The = "the";
}
