/*
 * Settings for a delimited text source: comma fields, CRLF records and a header row by default.
 */
namespace Selmerel.Transfer;

public class DelimitedSourceActionState
{
    public string FilePath { get; set; } = string.Empty;

    public string FieldDelimiter { get; set; } = ",";

    public string RecordDelimiter { get; set; } = "\r\n";

    public bool FirstRowIsHeader { get; set; } = true;
}
