/*
 * Settings for a delimited file destination; the defaults are comma-separated fields and CR LF
 * record endings.
 */
namespace Selmerel.Transfer.Dataflow
{
    public class DelimitedDestinationActionState
    {
        public string FilePath { get; set; } = string.Empty;

        public string FieldDelimiter { get; set; } = ",";

        public string RecordDelimiter { get; set; } = "\r\n";
    }
}
