namespace Selmerel.Parsers.Atl;

/// <summary>
/// Punctuation of the generated script and of the command descriptions.
/// </summary>
public static class AtlSymbols
{
    public const string Comma = ",";
    public const string DoubleQuote = "\"";
}
