/*
 * X12 provider, also the base of the HIPAA provider. It reads separators from the fixed-length ISA
 * header and reads control numbers from fixed positions in ISA, GS and ST. On writing, the partner
 * in the options fills interchange and group headers. Trailers get counts from the caller and
 * control numbers copied from their headers. ST's first two elements and SE's, GE's and IEA's
 * first two elements are locked read-only because they are computed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Edi;

public class X12DialectProvider : EdiDialectProvider, IEdiDialectProvider
{
    public const int InterchangeDateIndex = 8;
    public const int InterchangeTimeIndex = 9;
    public const int IeaInterchangeControlNumberIndex = 1;
    public const int IsaInterchangeControlNumberIndex = 12;
    public const int GsGroupControlNumberIndex = 5;
    public const int GeGroupControlNumberIndex = 1;

    public X12DialectProvider(EdiReaderWriterOptions options) : base(options)
    {
    }

    public override string StartTransaction => "ST";
    public override string EndTransaction => "SE";

    public override string StartInterchange => "ISA";
    public override string EndInterchange => "IEA";

    public override string StartFunctionGroup => "GS";
    public override string EndFunctionGroup => "GE";

    public override bool HasFunctionGroup => true;
    public override bool SkipLastNullElements => true;
    public override string[] EnvelopeSegments => new[] { "ISA", "GS", "GE", "IEA" };

    /// <summary>
    /// ISA is 105 characters up to and including ISA16, plus the segment terminator, so 106
    /// characters are read; fewer throws a CPException.
    /// </summary>
    public override string GetSeparators(string filePath, System.Text.Encoding encoding, IFileContext context = null)
    {
        // ISA
        using (var inStream = CPStreamReader.Create(filePath, encoding, context))
        {
            char[] buf = new char[105 + 1];
            if (inStream.ReadBlock(buf, 0, 105 + 1) != 105 + 1)
            {
                throw new CPException(string.Format(Messages.CouldNotReadISAHeaderFromFileP0.Text, filePath));
            }

            // IndexOf gives -1 for an absent character, so the minimum is -1 unless both CR and LF
            // appear. A non-negative position other than 105 makes the method return null.
            var eol = Math.Min(buf.IndexOf('\r'), buf.IndexOf('\n'));

            if (eol >= 0 && eol != 105)
                return null;

            return GetSeparators(buf);
        }
    }

    /// <summary>
    /// Parses an ISA held in a string; Separators is null when the string is shorter than 105
    /// characters.
    /// </summary>
    public override EdiSeparators GetSeparators(string line)
    {
        return new EdiSeparators()
        {
            Separators = GetSeparators(line.ToCharArray())
        };
    }

    public override void ProcessInterchangeHeader(EdiReaderWriterOptions options, CDataObject interchangeHeader, string controlNumber)
    {
        options.Partner.SetInterchangeOptions(interchangeHeader, options, controlNumber);
    }

    /// <summary>
    /// These IList entries sit one above the element indices used with GetValue, so entry 13
    /// matches IsaInterchangeControlNumberIndex 12. A short list or a null entry gives null.
    /// </summary>
    public override string GetInterchangeControlNumber(IList interchangeHeader, EdiSegmentRef interchangeStart)
    {
        var segment = 13 < interchangeHeader.Count
            ? interchangeHeader[13]
            : null;

        if (segment == null)
            return null;

        return segment.ToString();
    }

    /// <summary>
    /// Entry 6 is one above GsGroupControlNumberIndex and holds the group control number.
    /// </summary>
    public override string GetFunctionalGroupControlNumber(IList functionalGroupHeader,
        EdiSegmentRef functionalGroupStart)
    {
        var segment = 6 < functionalGroupHeader.Count
            ? functionalGroupHeader[6]
            : null;

        if (segment == null)
            return null;

        return segment.ToString();
    }

    /// <summary>
    /// Entry 2 holds ST's control number, one above the index 1 used when ST is filled.
    /// </summary>
    public override string GetTransactionSetControlNumber(IList transactionHeader, EdiSegmentRef transactionStart)
    {
        var segment = 2 < transactionHeader.Count
            ? transactionHeader[2]
            : null;

        if (segment == null)
            return null;

        return segment.ToString();
    }

    /// <summary>
    /// IEA01 gets the group count. IEA02 gets ISA's control number, padded to IEA02's maximum
    /// length.
    /// </summary>
    public override void ProcessInterchangeTrailer(EdiReaderWriterOptions options, CDataObject interchangeHeader, CDataObject interchangeTrailer,
        int functionGroupCount)
    {
        interchangeTrailer.SetValue(0, functionGroupCount);

        var element = interchangeTrailer.Meta.GetElementAt(1) as EdiElementRef;

        interchangeTrailer.SetValue(1,
            EdiValueConverter.AddLeadingZeros(interchangeHeader.GetValue(IsaInterchangeControlNumberIndex).ToString(),
                element.Element.MaxLength));
    }

    public override void ProcessFunctionGroupHeader(string transaction, CDataObject functionGroupHeader,
        CDataObject interchangeHeader, string controlNumber)
    {
        Options.Partner.SetFunctionalGroupHeader(Options, transaction, functionGroupHeader, interchangeHeader,
            controlNumber);
    }

    /// <summary>
    /// GE01 gets the transaction count. GE02 copies GS's control number only when a header is
    /// supplied; otherwise it keeps its value.
    /// </summary>
    public override void ProcessFunctionGroupTrailer(CDataObject functionGroupHeader, CDataObject functionGroupTrailer, int messageCount)
    {
        functionGroupTrailer.SetValue(0, messageCount);
        if (functionGroupHeader != null)
            functionGroupTrailer.SetValue(1, functionGroupHeader.GetValue(GsGroupControlNumberIndex));
    }

    public override void ApplyFormatting(EdiSegmentRef segmentRef, CDataObject segment)
    {
        Options.Partner.ApplyFormatting(segmentRef, segment);
    }

    public override void PreprocessMessageMeta(EdiMessage message)
    {
        message.SetElementReadOnly(StartTransaction, 0);
        message.SetElementReadOnly(EndTransaction, 0, 1);
    }

    public override bool IsSegmentFixedLength(string segmentName)
    {
        return segmentName == StartInterchange;
    }

    /// <summary>
    /// GE's and IEA's elements 0 and 1 are filled by trailer processing, so they are locked.
    /// </summary>
    public override void PreprocessFileLayoutMeta(EdiFileMeta file)
    {
        file.SetElementReadOnly(EndFunctionGroup, 0, 1);
        file.SetElementReadOnly(EndInterchange, 0, 1);
    }

    /// <summary>
    /// ST01 (the id) and ST02 (the control number, padded to its minimum length) are each set only
    /// when empty and a value is passed, so existing values are kept.
    /// </summary>
    public override void ProcessTransactionSetHeader(CDataObject st, string transactionId,
        string transactionControlNumber)
    {
        if (transactionId != null)
        {
            if (st.GetValue(0) == null)
            {
                st.SetValue(0, transactionId);
            }
        }
        if (transactionControlNumber != null)
        {
            if (st.GetValue(1) == null)
            {
                var element = (EdiElementRef)((IList)st.Meta.Elements)[1];

                st.SetValue(1, EdiValueConverter.AddLeadingZeros(transactionControlNumber, element.Element.MinLength));
            }
        }
    }

    /// <summary>
    /// SE01 gets the count from ProcessTransactionSet; SE02 repeats ST02.
    /// </summary>
    public override void ProcessTransactionSetTrailer(CDataObject se, CDataObject st, int segmentCount)
    {
        se.SetValue(0, segmentCount);
        se.SetValue(1, st.GetValue(1));
    }

    protected override string FuncGroupName => "GSGE";

    public override AcknowledgementTransactionSet[] GetAcknowledgementTransactionSets(string version)
    {
        var ret = new List<AcknowledgementTransactionSet>()
        {
            new AcknowledgementTransactionSet() {TransactionSetId = "TA1", Description = Strings.TechnicalAcknowledgement},
            new AcknowledgementTransactionSet()
            {
                TransactionSetId = "997", Description = Strings.FunctionalAcknowledgement
            }
        };

        // Ordinal comparison of the version code: "004010" gives TA1 and 997, while "005010" or
        // later also adds 999.
        if (string.CompareOrdinal(version, "005010") >= 0)
        {
            ret.Add(new AcknowledgementTransactionSet()
            {
                TransactionSetId = "999",
                Description = Strings.FunctionalAcknowledgement
            });
        }

        return ret.ToArray();
    }

    /// <summary>
    /// Makes the loop-identifying element non-writable when its index is between 1 and Nodes.Count
    /// - 1 and a non-blank loop value is set. Index 0 and any node that is not an element are
    /// skipped.
    /// </summary>
    protected override void ProcessLoopDisambiguation(EdiSegmentRef segment)
    {
        if (segment.LoopElementIndex <= 0 || segment.LoopElementIndex >= segment.Nodes.Count
                                          || string.IsNullOrWhiteSpace(segment.LoopElementValue))
            return;

        var node = segment.Nodes[segment.LoopElementIndex];

        if (!(node is EdiElementRef))
            return;

        ((EdiElementRef)node).CanWrite = false;
    }

    /// <summary>
    /// Reads position 3 as the element separator, 104 as the component separator and 82 as the
    /// repetition separator. A letter at 82 is not treated as a separator and becomes a space.
    /// </summary>
    private string GetSeparators(char[] icHeader)
    {
        // Interchange Header
        if (icHeader.Length < 105)
            return null;

        char[] seperators = new char[EdiSeparators.MandatoryStringLength];
        seperators[0] = icHeader[3];
        seperators[1] = icHeader[104];
        seperators[2] = icHeader[82];

        if (char.IsLetter(seperators[2]))
            seperators[2] = ' ';

        // Slot 3 takes the character at 105 unless it is whitespace. If it is whitespace, such as
        // '\n', slot 3 becomes a space and the whitespace goes to slot 4. A 105-character input
        // gets a space and '\n'.
        if (icHeader.Length < 106)
        {
            seperators[3] = ' ';
            seperators[4] = '\n'; // default EDI terminator if none found
        }
        else if (char.IsWhiteSpace(icHeader[105]))
        {
            seperators[3] = ' ';
            seperators[4] = icHeader[105];
        }
        else
        {
            seperators[3] = icHeader[105];
        }

        return new string(seperators);
    }
}

/// <summary>
/// Adds nothing, so HIPAA documents are handled exactly as X12.
/// </summary>
internal class HipaaDialectProvider : X12DialectProvider
{
    public HipaaDialectProvider(EdiReaderWriterOptions options) : base(options)
    {
    }
}

/// <summary>
/// One acknowledgement transaction offered for a version; ToString and DisplayName give the id, " -
/// " and the description, such as "997 - " followed by its text.
/// </summary>
public class AcknowledgementTransactionSet
{
    public string TransactionSetId;
    public string Description;

    public string DisplayName => ToString();

    public override string ToString()
    {
        return TransactionSetId + " - " + Description;
    }
}
