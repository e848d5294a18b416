namespace Selmerel.Parsers.Atl;

/// <summary>
/// Keywords of the ATL clauses as the generated script writes them.
/// </summary>
public static class AtlKeyword
{
    public const string Address = "ADDRESS";
    public const string Connection = "CONNECTION";
    public const string Delimiters = "DELIMITERS";
    public const string File = "FILE";
    public const string Filepath = "FILEPATH";
    public const string From = "FROM";
    public const string Into = "INTO";
    public const string Start = "START";
    public const string Variable = "VARIABLE";
    public const string Worksheet = "WORKSHEET";
}
