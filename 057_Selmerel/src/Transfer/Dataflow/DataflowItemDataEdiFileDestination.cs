/*
 * Describes an EDI file destination whose inbound, outbound and display meta are one shared object
 * with five string fields. That object is built lazily, cached, renamed along with the item, and
 * rebuilt whenever the design changes. The target file is stored in EdiFilePath, and the trade
 * partner profile path is stored in Options. At run time HasMultipleTransactionTypes decides which
 * of two file writers handles the data.
 */
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("EdiDestinationFile")]
public class DataflowItemDataEdiFileDestination : DataflowItemDataDestinationFile
{
    // auto generated fields:
    // create a sample out dataset of edi transaction set with fields: 
    // InterchangeControlNumber, FunctionGroupControlNumber, TransactionSetControlNumber, TransactionSetId, Text

    private IMetaObject _Meta; // build and cache on design time
    public EdiDocumentOptions Options;
    internal IMetaObject TransactionMeta;

    public FileUsage FileUsage { get; set; }

    /// <summary>
    /// Starts with a delimited layout, fresh options and an empty file path, and turns off
    /// PreserveDateTime on the partner info.
    /// </summary>
    public DataflowItemDataEdiFileDestination()
    {
        Layout = new DelimitedLayout();
        Options = new EdiDocumentOptions();
        EdiFilePath = new FilePath();
        Options.Partner.PartnerInfo.PreserveDateTime = false;
    }

    /// <summary>
    /// Adds the EDI output file and the partner profile to the base paths, so both are listed with
    /// the item's other files.
    /// </summary>
    public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat([ EdiFilePath, Options.PartnerFilePath ]);

    public FilePath EdiFilePath { get; set; }

    public bool HasMultipleTransactionTypes { get; set; }

    [Parameterize("DestinationFile")]
    public override string FilePath
    {
        get { return EdiFilePath.UncPath; }
        set { EdiFilePath.SetPath(value); }
    }

    public override IMetaObject InboundMeta
    {
        // Returns the same cached object as OutboundMeta and DisplayMeta.
        get { BuildMeta(); return _Meta; }
    }

    protected override MetaUsage SingleMetaUsage => MetaUsage.Both;

    public override IMetaObject OutboundMeta
    {
        get { BuildMeta(); return _Meta; }
    }

    public override IMetaObject DisplayMeta
    {
        get
        {
            // InboundMeta calls BuildMeta again, but that second call returns at once because
            // _Meta is already set.
            BuildMeta();
            return InboundMeta;
        }
    }

    [Parameterize("TradePartnerProfile")]
    public string TradePartnerProfilePath 
    {
        get => Options.PartnerFilePath.UncPath;
        set => Options.PartnerFilePath.SetPath(value);
    }

    /// <summary>
    /// Keeps the cached meta's name in line with the item's name. If nothing is cached yet,
    /// BuildMeta picks up the new Name later.
    /// </summary>
    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);
        if (_Meta != null) _Meta.Name = newName;
    }

    /// <summary>
    /// A null or blank EDI path adds one message. The options' own messages are added whether or
    /// not the path check passes.
    /// </summary>
    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        if (EdiFilePath == null || string.IsNullOrWhiteSpace(EdiFilePath.UncPath))
        {
            verifier.AddMessage(name, Localizable.Messages.EDIDestinationFilePathIsNotProvided.Text);
        }

        verifier.AddMessages(name, Options.Verify(name));
    }

    /// <summary>
    /// The cache is dropped and rebuilt immediately with the current Name, and Options.Partner is
    /// reset to null.
    /// </summary>
    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);

        _Meta = null;
        BuildMeta();
        Options.Partner = null;
    }

    /// <summary>
    /// For an item named "Out1" this produces a wrapper "Out1" with InterchangeControlNumber,
    /// FunctionGroupControlNumber, TransactionSetControlNumber, TransactionSetId and Text, all
    /// strings. TransactionMeta refers to the same object.
    /// </summary>
    private void BuildMeta()
    {
        if (_Meta != null) return;

        var trans = new WrapperMetaObject() { Name = Name };
        trans.Elements.Add(new MetaElement() { Name = "InterchangeControlNumber", DataType = DataType.String });
        trans.AddElement("FunctionGroupControlNumber", DataType.String);
        trans.AddElement("TransactionSetControlNumber", DataType.String);
        trans.AddElement("TransactionSetId", DataType.String);
        trans.AddElement("Text", DataType.String);
        _Meta = trans;
        TransactionMeta = trans;
    }

    /// <summary>
    /// Chooses the single-type writer unless HasMultipleTransactionTypes is set.
    /// </summary>
    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        if(!HasMultipleTransactionTypes)
            return new EdiFileWriterSingleTransactionTypes(this, context);

        return new EdiFileWriterMultipleTransactionTypes(this, context);
    }
}
