/*
 * Turns EDI options into delimited-text options: the element separator becomes the field
 * delimiter, and the segment terminator (or the segment suffix when it is null) the record
 * delimiter.
 */
using Selmerel.Edi;

namespace Selmerel.Transfer.Dataflow;

internal static class EdiDocumentOptionsExtensionMethods
{
    public static DelimitedOptions BuildDelimitedOptions(this EdiReaderWriterOptions ediOptions)
    {
        var delimitedOptions = new DelimitedOptions()
        {
            FieldDelimiter = ediOptions.ElementSeparator,
            RecordDelimiter = ediOptions.SegmentTerminator ?? ediOptions.SegmentSuffix
        };

        return delimitedOptions;
    }
}
