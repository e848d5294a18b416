/*
 * EDIFACT provider. It uses the UNB/UNG/UNE/UNZ envelope around UNH/UNT messages and reads
 * separators from a leading UNA service string. On writing, it fills UNH's reference and UNT's
 * count and reference. The interchange and group header and trailer hooks are empty, so those
 * segments are written as given. Segment definitions come from the EDIFACT system repository,
 * found through EdiRepositoryManager.
 */
using System;
using System.Collections;
using Selmerel.Core;

namespace Selmerel.Edi;

public class EdifactDialectProvider : EdiDialectProvider, IEdiDialectProvider
{
    const string InterchangeControl = "UNB05";
    const string FunctionGropuControl = "UNG05";

    public EdifactDialectProvider(EdiReaderWriterOptions options) : base(options)
    {
    }

    /// <summary>
    /// Fetched from EdiRepositoryManager on every access, not cached.
    /// </summary>
    private EdiRepository Repository => EdiRepositoryManager.Get(
        EdiDialects.Edifact.ToString(), null);

    protected override string FuncGroupName => "FuncGroup";

    public override bool HasFunctionGroup => true;

    public override void ProcessFunctionGroupHeader(string functionalGroup, CDataObject groupHeader,
        CDataObject interchangeHeader, string controlNumber)
    {
    }

    public override void ProcessFunctionGroupTrailer(CDataObject functionGroupHeader, CDataObject functionGroupTrailer,
        int messageCount)
    {
    }

    public override void ProcessInterchangeHeader(EdiReaderWriterOptions options, CDataObject interchangeHeader,
        string controlNumber)
    {
    }

    public override void ProcessInterchangeTrailer(EdiReaderWriterOptions options, CDataObject interchangeHeader,
        CDataObject interchangeTrailer, int functionGroupCount)
    {
    }

    /// <summary>
    /// Sets only element 0, the message reference, and only when that element is empty and a
    /// control number is given; the number is padded to the element's minimum length. transactionId
    /// is not used.
    /// </summary>
    public override void ProcessTransactionSetHeader(CDataObject st, string transactionId,
        string transactionControlNumber)
    {
        if (transactionControlNumber != null)
        {
            if (st.GetValue(0) == null)
            {
                var element = (EdiElementRef)((IList)st.Meta.Elements)[0];

                st.SetValue(0, EdiValueConverter.AddLeadingZeros(transactionControlNumber, element.Element.MinLength));
            }
        }
    }

    /// <summary>
    /// UNT gets the count computed by ProcessTransactionSet and repeats UNH's reference, so the
    /// pair carries the same number.
    /// </summary>
    public override void ProcessTransactionSetTrailer(CDataObject unt, CDataObject unh, int segmentCount)
    {
        unt.SetValue(0, segmentCount);
        unt.SetValue(1, unh.GetValue(0));
    }

    /// <summary>
    /// Unlike the base, this locks only UNT's first two elements and leaves UNH editable.
    /// </summary>
    public override void PreprocessMessageMeta(EdiMessage message)
    {
        message.SetElementReadOnly(EndTransaction, 0, 1);
    }

    public override void PreprocessFileLayoutMeta(EdiFileMeta file)
    {
    }

    public override string StartTransaction => "UNH";
    public override string EndTransaction => "UNT";

    public override string StartInterchange => "UNB";
    public override string EndInterchange => "UNZ";

    public override string StartFunctionGroup => "UNG";
    public override string EndFunctionGroup => "UNE";

    /// <summary>
    /// Finds the node index of UNB05 and reads the entry one position after it; an index out of
    /// range gives null.
    /// </summary>
    public override string GetInterchangeControlNumber(IList interchangeHeader, EdiSegmentRef interchangeStart)
    {
        int index = interchangeStart.GetNodeIndex(InterchangeControl);
        index++;
        if (index < 0 || index >= interchangeHeader.Count) return null;
        return interchangeHeader[index]?.ToString();
    }

    public override string GetFunctionalGroupControlNumber(IList functionalGroupHeader,
        EdiSegmentRef functionalGroupStart)
    {
        int index = functionalGroupStart.GetElementIndex(FunctionGropuControl);
        if (index < 0 || index >= functionalGroupHeader.Count) return null;
        return functionalGroupHeader[index]?.ToString();
    }

    /// <summary>
    /// With more than two header entries, entry 1 is taken; otherwise entry 0. Example: a
    /// three-entry header yields entry 1.
    /// </summary>
    public override string GetTransactionSetControlNumber(IList transactionHeader, EdiSegmentRef transactionControlStart)
    {
        int index = transactionHeader.Count > 2 ? 1 : 0;
        return transactionHeader[index]?.ToString();
    }

    public override bool IsSegmentFixedLength(string segmentName)
    {
        return false;
    }

    public override bool SkipLastNullElements => true;

    /// <summary>
    /// Reads only the first line of the file and returns null when that line is not a usable UNA
    /// string.
    /// </summary>
    public override string GetSeparators(string filePath, System.Text.Encoding encoding, IFileContext context = null)
    {
        var header = CPStreamReader.ReadFirstLine(filePath, context: context);

        if (GetSeparators(header) == null) return null;

        return GetSeparators(header).Separators;
    }

    /// <summary>
    /// UNA is followed by six service characters: component separator, element separator, decimal
    /// mark, release character, a reserved slot and segment terminator. Positions 2 and 4 are not
    /// read. Example: "UNA:+.? '" gives ':', '+', '?' and an apostrophe.
    /// </summary>
    public override EdiSeparators GetSeparators(string line)
    {
        if (string.IsNullOrWhiteSpace(line)) return null;
        if (!line.StartsWith("UNA")) return null;
        if (line.Length <= 3) return null;

        var separatorPart = line.Substring(3);
        var ret = new EdiSeparators();

        // Fewer than six characters after UNA is not a complete service string, so the result is
        // null.
        if (separatorPart.Length < 6) return null;

        ret.ComponentSeparator = separatorPart[0].ToString();
        ret.ElementSeparator = separatorPart[1].ToString();
        ret.SegmentTerminator = separatorPart[5].ToString();
        ret.ReleaseIndicator = separatorPart[3].ToString();
        return ret;
    }

    public override string[] EnvelopeSegments => new[] { "UNB", "UNG", "UNE", "UNZ" };

    public override AcknowledgementTransactionSet[] GetAcknowledgementTransactionSets(string version)
    {
        return Array.Empty<AcknowledgementTransactionSet>();
    }

    /// <summary>
    /// Loads one segment definition for the given version from the EDIFACT system repository.
    /// </summary>
    public EdiSegment GetSegment(string version, string name)
    {
        var location = new EdiItemLocation
        {
            Provider = this,
            ItemType = EdiItemType.Segment,
            Name = name,
            Version = version,
            RepositoryType = EdiRepositoryType.System,
            Dialect = EdiDialects.Edifact.ToString(),
        };

        return (EdiSegment)Repository.LoadItem(location);
    }
}
