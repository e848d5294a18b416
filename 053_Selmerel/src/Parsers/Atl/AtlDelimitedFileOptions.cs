namespace Selmerel.Parsers.Atl;

/// <summary>
/// Options of the DELIMITERS clause of a delimited file: DELIMITERS ROW "..." COLUMN "...".
/// </summary>
public static class AtlDelimitedFileOptions
{
    public const string Row = "ROW";
    public const string Column = "COLUMN";
}
