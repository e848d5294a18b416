/*
 * Shared base for the dialect providers. A factory maps a dialect name to the X12, HIPAA, EDIFACT
 * or HL7 provider. The base supplies defaults that subclasses override: X12 envelope tags, date
 * and time formats, and the separator set. Value conversion goes through a converter built from
 * this provider and its options. When writing, ProcessTransactionSet fills a message's start and
 * end segments and counts its segments, while GetFileLayout builds the interchange, functional
 * group and transaction tree from EnvelopeSegments. Separator detection and control-number lookups
 * are left to subclasses.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Edi;

public abstract class EdiDialectProvider : IEdiDialectProvider
{
    /// <summary>
    /// Picked by field length in GetDateFormat: 6 chars gives yyMMdd, 14 gives yyyyMMddHHmmss, any
    /// other length falls back to yyyyMMdd.
    /// </summary>
    private static readonly string[] _DateFormats = { "yyyyMMdd", "yyMMdd", "yyyyMMddHHmmss" };
    /// <summary>
    /// Picked by field length in GetTimeFormat: 6 gives hhmmss, 4 gives hhmm, any other length
    /// falls back to hhmmssff. Times are TimeSpans, where hh is the hour of the day (0-23).
    /// </summary>
    private static readonly string[] _TimeFormats = { "hhmmssff", "hhmmss", "hhmm" };

    /// <summary>
    /// Loaded once when the type is initialized; every provider instance, whatever its dialect,
    /// shares it through DataTypes.
    /// </summary>
    private static readonly EdiTypeContainer _EdiTypeContainer = LoadResource("Selmerel.Edi.Dialect_Providors.X12EdiTypes.xml");
    /// <summary>
    /// Created in the constructor from this provider and Options; TryConvert and GetOutput forward
    /// to it.
    /// </summary>
    internal EdiValueConverter Converter;

    public abstract string StartTransaction { get; }
    public abstract string EndTransaction { get; }
    protected abstract string FuncGroupName { get; }
    
    /// <summary>
    /// Four tag names in a fixed order: start interchange, start group, end group, end interchange.
    /// GetFileLayout indexes the loaded segments in this order.
    /// </summary>
    public abstract string[] EnvelopeSegments { get; }

    protected EdiDialectProvider(EdiReaderWriterOptions options)
    {
        Options = options;
        Converter = new EdiValueConverter(this, Options);
    }

    public static IEdiDialectProvider Create(EdiDocumentOptions options)
    {
        return Create(options.CreateRWOptions());
    }

    public static IEdiDialectProvider Create(string dialect)
    {
        return Create(new EdiReaderWriterOptions(dialect));
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "x12" is not recognized. A blank dialect raises a
    /// localized CPException, and any other unknown name raises NotImplementedException. HIPAA gets
    /// a provider that behaves as X12.
    /// </summary>
    public static IEdiDialectProvider Create(EdiReaderWriterOptions options)
    {
        if (string.IsNullOrWhiteSpace(options.Dialect))
        {
            throw new CPException(string.Format(Localizable.Messages.DialectMustBeProvided.Text));
        }

        switch (options.Dialect)
        {
            case "X12":
                return new X12DialectProvider(options);
            case "HIPAA":
                return new HipaaDialectProvider(options);
            case "Edifact":
                return new EdifactDialectProvider(options);
            case "HL7":
                return new HL7DialectProvider(options);
        }

        throw new NotImplementedException();
    }

    public virtual string StartInterchange => "ISA";
    public virtual string EndInterchange => "IEA";
    public virtual string StartFunctionGroup => "GS";
    public virtual string EndFunctionGroup => "GE";

    public virtual bool HasFunctionGroup => true;
    public virtual bool SkipLastNullElements => true;

    public virtual string GetDateFormat(int length)
    {
        switch (length)
        {
            case 6: return _DateFormats[1];
            case 14: return _DateFormats[2];
            default: return _DateFormats[0];
        }
    }

    public virtual string GetTimeFormat(int length)
    {
        switch (length)
        {
            case 6: return _TimeFormats[1];
            case 4: return _TimeFormats[2];
            default: return _TimeFormats[0];
        }
    }

    /// <summary>
    /// A new array is built on every read, so a caller's changes do not affect later reads.
    /// </summary>
    public char[] ValidSeparators => new[] { '!', '&', '|', '*', '+', ':', ';', '?', '=', '~', '^', '@', '\'', '>', '<' };

    public EdiTypeList DataTypes => _EdiTypeContainer.EdiTypes;

    protected static EdiTypeContainer LoadResource(string resourceName)
    {
        // Reads an embedded resource of this assembly and deserializes it as an EdiTypeContainer.
        var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
        return (EdiTypeContainer)XmlConverter.XmlToClassObject(resourceStream, typeof(EdiTypeContainer));
    }

    public virtual string GetSeparators(string filePath, System.Text.Encoding encoding, IFileContext context = null)
    {
        throw new NotImplementedException();
    }

    public virtual EdiSeparators GetSeparators(string line)
    {
        throw new NotImplementedException();
    }

    public bool TryConvert(EdiElement element, string value, out object result)
        => Converter.TryConvert(element, value, out result);

    public string GetOutput(EdiElement element, object value, bool isFixedLength)
        => Converter.GetOutput(element, value, isFixedLength);

    /// <summary>
    /// Called by ProcessTransactionSet for each nested segment; does nothing here.
    /// </summary>
    protected virtual void ProcessLoopDisambiguation(EdiSegmentRef segment)
    {
    }

    public virtual string GetInterchangeControlNumber(IList interchangeHeader, EdiSegmentRef interchangeStart)
    {
        throw new NotImplementedException();
    }

    public virtual string GetFunctionalGroupControlNumber(IList functionalGroupHeader,
        EdiSegmentRef functionalGroupStart)
    {
        throw new NotImplementedException();
    }

    public virtual string GetTransactionSetControlNumber(IList transactionHeader, EdiSegmentRef transactionStart)
    {
        throw new NotImplementedException();
    }

    public virtual void ApplyFormatting(EdiSegmentRef segmentRef, CDataObject segment)
    {
    }

    /// <summary>
    /// Writes one message's envelope. It finds the start and end segment refs, creates their data
    /// objects if they are missing, fills the header, and then fills the trailer with the segment
    /// count.
    /// </summary>
    public virtual void ProcessTransactionSet(CDataObject message, string transactionId,
        string transactionControlNumber, EdiReaderWriterOptions options)
    {
        EdiMessage metaMessage = (EdiMessage)message.Meta;

        EdiSegmentRef[] msgStartEnd = metaMessage.FindSegments(StartTransaction, EndTransaction).ToArray();

        // Needs exactly one start ref and one end ref; with any other count the message is left
        // unchanged.
        if (msgStartEnd.Length != 2)
            return;

        EdiSegmentRef start = msgStartEnd[0];
        EdiSegmentRef end = msgStartEnd[1];

        // A data object is created only when the slot is empty and the message meta has a
        // referenced index for the tag; otherwise the existing object is used.
        if (message.IsReferencedNull(start.IndexInOwnCollection) && message.Meta.GetReferencedIndex(StartTransaction) >= 0)
        {
            message.SetReferenced(new CDataObject(start), start.IndexInOwnCollection);
        }

        var st = (CDataObject)message.GetReferenced(start.IndexInOwnCollection);

        ProcessTransactionSetHeader(st, transactionId, transactionControlNumber);

        if (message.IsReferencedNull(end.IndexInOwnCollection) && message.Meta.GetReferencedIndex(EndTransaction) >= 0)
        {
            message.SetReferenced(new CDataObject(end), end.IndexInOwnCollection);
        }

        var se = (CDataObject)message.GetReferenced(end.IndexInOwnCollection);

        // The count covers every segment with at least one non-blank value. A trailer that is
        // still blank adds 1 for itself, because it is filled right after. Example: a filled ST, 8
        // filled body segments and an empty SE give 9 + 1 = 10. ST is counted because its header
        // was processed just before.
        int SE = se.AreAllValuesNullOrWhitespace() ? 1 : 0;
        ProcessTransactionSetTrailer(se, st,
            metaMessage.GetSegmentCount(message, item => !item.AreAllValuesNullOrWhitespace()) + SE);

        // Every nested segment, at any depth, is passed to ProcessLoopDisambiguation after the
        // header and trailer are set.
        foreach (EdiSegmentRef segment in metaMessage.SegmentsDeep)
        {
            ProcessLoopDisambiguation(segment);
        }
    }


    public virtual void ProcessFunctionGroupHeader(string functionalGroup, CDataObject groupHeader,
        CDataObject interchangeHeader, string controlNumber)
    {
    }

    public virtual void ProcessFunctionGroupTrailer(CDataObject functionGroupHeader, CDataObject functionGroupTrailer,
        int messageCount)
    {
    }

    public virtual void ProcessInterchangeHeader(EdiReaderWriterOptions options, CDataObject interchangeHeader,
        string controlNumber)
    {
    }

    public virtual void ProcessInterchangeTrailer(EdiReaderWriterOptions options, CDataObject interchangeHeader,
        CDataObject interchangeTrailer, int functionGroupCount)
    {
    }

    /// <summary>
    /// Locks element 0 of the start segment and elements 0 and 1 of the end segment, which header
    /// and trailer processing fill.
    /// </summary>
    public virtual void PreprocessMessageMeta(EdiMessage message)
    {
        message.SetElementReadOnly(StartTransaction, 0);
        message.SetElementReadOnly(EndTransaction, 0, 1);
    }

    /// <summary>
    /// By default only the start-of-interchange segment is treated as fixed length.
    /// </summary>
    public virtual bool IsSegmentFixedLength(string segmentName)
    {
        return segmentName == StartInterchange;
    }

    public virtual void PreprocessFileLayoutMeta(EdiFileMeta file)
    {
    }

    public EdiSegment BuildTransactionMeta(string name = "Transaction")
        => EdiTransactionMetaBuilder.BuildTransaction(this, name);

    public EdiReaderWriterOptions Options { get; }

    /// <summary>
    /// Builds the layout: the interchange start, then one repeating group holding its start segment
    /// and a repeating transaction from BuildTransactionMeta. The group end and interchange end are
    /// stored on the file's properties but are not added to any Nodes list.
    /// </summary>
    public EdiFileMeta GetFileLayout(EdiPersister persister, string name = "EdiFile", string version = null)
    {
        var file = new EdiFileMeta { Name = name };
        var repositoryType = string.IsNullOrEmpty(persister.CustomRepositoryPath)
            ? EdiRepositoryType.System
            : EdiRepositoryType.System;
        // Loads the envelope segments for the given version, or for Options.Version when version
        // is null.
        var segments = persister.LoadSegments(
                EnvelopeSegments,
                version ?? Options.Version,
                repositoryType);

        file.StartInterchange = new EdiSegmentRef(segments[0], 1) { MaxOccurs = 1 };
        file.Nodes.Add(file.StartInterchange);

        var functionalGroup = new EdiGroup() { Name = FuncGroupName };
        file.StartFunctionalGroup = new EdiSegmentRef(segments[1], 1) { MaxOccurs = 1 };
        functionalGroup.Nodes.Add(file.StartFunctionalGroup);
        var baseSegment = BuildTransactionMeta("Transaction");
        // MaxOccurs is -1 for the transaction and for the group, and 1 for each envelope segment.
        var transactionSegmentRef = new EdiSegmentRef(baseSegment, 1) { MaxOccurs = -1 };
        file.TransactionSegment = transactionSegmentRef;
        functionalGroup.Nodes.Add(transactionSegmentRef);
        file.EndFunctionalGroup = new EdiSegmentRef(segments[2], 1) { MaxOccurs = 1 };
        functionalGroup.MaxOccurs = -1;
        file.Nodes.Add(functionalGroup);

        file.EndInterchange = new EdiSegmentRef(segments[3], 1) { MaxOccurs = 1 };

        return file;
    }

    /// <summary>
    /// No acknowledgement sets by default; X12 supplies its own.
    /// </summary>
    public virtual AcknowledgementTransactionSet[] GetAcknowledgementTransactionSets(string version)
    {
        return Array.Empty<AcknowledgementTransactionSet>();
    }

    public virtual void ProcessTransactionSetHeader(CDataObject st, string transactionId, string transactionControlNumber)
    {
    }

    public virtual void ProcessTransactionSetTrailer(CDataObject se, CDataObject st, int segmentCount)
    {
    }
}
