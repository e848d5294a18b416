/*
 * HL7 provider. The FHS/BHS/BTS/FTS batch envelope wraps messages that start with MSH and have no
 * closing segment. Separators come from the first eight characters of the file. Control numbers
 * are read from fixed positions in the header value lists. The header and trailer hooks are
 * inherited from the base, where they do nothing.
 */
using System.Collections;
using System.IO;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Edi;

public class HL7DialectProvider : EdiDialectProvider, IEdiDialectProvider
{
    public const int FileControlNumberIndex = 11;
    public const int BatchControlNumberIndex = 11;
    public const int MessageControlNumberIndex = 9;

    /// <summary>
    /// Eight characters: the three-letter tag, the field separator and four encoding characters.
    /// </summary>
    private static int transInfoLengh = 8;
    public HL7DialectProvider(EdiReaderWriterOptions options) : base(options)
    {
    }

    /// <summary>
    /// Empty because HL7 messages have no end segment.
    /// </summary>
    public override string EndTransaction => "";
    public override string[] EnvelopeSegments => new[] { "FHS", "BHS", "BTS", "FTS" };
    public override string StartTransaction => "MSH";
    
    public override string StartInterchange => "FHS";

    public override string StartFunctionGroup => "BHS";

    public override string EndFunctionGroup => "BTS";

    public override string EndInterchange => "FTS";

    protected override string FuncGroupName => "Batch";

    /// <summary>
    /// Throws a CPException when the file holds fewer than eight characters.
    /// </summary>
    public override string GetSeparators(string filePath, System.Text.Encoding encoding, IFileContext context = null)
    {
        using (var inStream = CPStreamReader.Create(filePath, encoding, context))
        {
            char[] buf = new char[transInfoLengh];
            if (inStream.ReadBlock(buf, 0, transInfoLengh) != transInfoLengh)
            {
                throw new CPException(string.Format(Messages.CouldNotReadISAHeaderFromFileP0.Text, filePath));
            }

            return GetSeparators(buf);
        }
    }
    /// <summary>
    /// Maps header positions: 3 field separator, 4 component, 5 repetition, 6 escape (stored as the
    /// release indicator) and 7 subcomponent. The segment terminator is always a carriage return.
    /// Example: "FHS|^~\&amp;" gives '|', '^', '~', '\' and '&amp;'.
    /// </summary>
    private string GetSeparators(char[] icHeader)
    {
        // Interchange Header
        if (icHeader.Length < transInfoLengh)
            return null;

        return new EdiSeparators
        {
            ElementSeparator = icHeader[3].ToString(),
            ComponentSeparator = icHeader[4].ToString(),
            RepetitionSeparator = icHeader[5].ToString(),
            SegmentTerminator = new string('\r', 1),
            SubComponentSeparator = icHeader[7].ToString(),
            ReleaseIndicator = icHeader[6].ToString(),
        }.Separators;
    }

    public override string GetInterchangeControlNumber(IList interchangeHeader, EdiSegmentRef interchangeStart)
    {
        var segment = 11 < interchangeHeader.Count ? interchangeHeader[11] : null;

        if (segment == null)
            return null;

        return segment.ToString();
    }

    public override string GetTransactionSetControlNumber(IList transactionHeader, EdiSegmentRef transactionStart)
    {
        // An 11-entry header uses entry 3, and any other size uses entry 9; a short list or a null
        // entry gives null.
        var transactionIndex = transactionHeader.Count==11 ? 3 : 9;
        var segment = transactionIndex < transactionHeader.Count ? transactionHeader[transactionIndex] : null;

        if (segment == null)
            return null;

        return segment.ToString();
    }

    public override string GetFunctionalGroupControlNumber(IList functionalGroupHeader,
        EdiSegmentRef functionalGroupStart)
    {
        var segment = 11 < functionalGroupHeader.Count ? functionalGroupHeader[11] : null;

        if (segment == null)
            return null;

        return segment.ToString();
    }
}
