using Selmerel.Core;
using Selmerel.Edi;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Source step that reads an EDI file one interchange at a time; the outbound meta is the
/// dialect's file layout, wrapped with the error collection when parsing fully with errors shown.
/// </summary>
[FlowTemplateName("EDISourceFile")]
public class DataflowItemDataEdiFileSource : DataflowItemDataSource
{
    private IMetaObject _Meta; // build and cache on design time
    public EdiTransactionOptions Options;

    public DataflowItemDataEdiFileSource()
    {
        Options = new EdiTransactionOptions();
        EdiFilePath = new FilePath();
    }

    public FileUsage FileUsage { get; set; }

    public FilePath EdiFilePath { get; set; }

    [Parameterize("SourceFile")]
    public string FilePath
    {
        get { return EdiFilePath.UncPath; }
        set { EdiFilePath.SetPath(value); }
    }

    [Parameterize("TradePartnerProfile")]
    public string TradePartnerProfilePath
    {
        get => Options.PartnerFilePath.UncPath;
        set => Options.PartnerFilePath.SetPath(value);
    }

    public bool ShowErrorCollection => Options.ShowErrorCollection;

    /// <summary>
    /// The dialect's file layout: interchange, functional group and transaction set segments.
    /// </summary>
    internal EdiFileMeta EdiFile
    {
        get
        {
            var rwOptions = Options.CreateRWOptions();
            return rwOptions.DialectProvider.GetFileLayout(rwOptions.Persister, "EdiFile", null);
        }
    }

    public override IMetaObject OutboundMeta
    {
        get { BuildMeta(); return _Meta; }
    }

    public override IMetaObject DisplayMeta => OutboundMeta;

    /// <summary>
    /// Reads the message and version from the file's first transaction header into the options.
    /// </summary>
    public void ReadEdiSourceInfo()
    {
        new EdiSourceInfoReader().ExtractSourceFileMessageAndVersion(Options, EdiFilePath.UncPath);
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        verifier.AddMessages(name, Options.Verify(name));
    }

    /// <summary>
    /// The meta is rebuilt on the next read and the partner is loaded fresh from the profile.
    /// </summary>
    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);

        _Meta = null;
        Options.Partner = null;
    }

    private void BuildMeta()
    {
        if (_Meta != null) return;

        var ediFile = EdiFile;
        _Meta = Options.IsParseFully && ShowErrorCollection ? new EdiFileWithErrorMeta(ediFile) : ediFile;
    }

    /// <summary>
    /// Edifact files are split into segments by their own segment reader; HL7 files get the HL7
    /// file reader.
    /// </summary>
    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return Options.EdiDialectType switch
        {
            EdiDialects.Edifact => new EdiFileReader(this, context, typeof(EdifactEdiSegmentReader)),
            EdiDialects.HL7 => new Hl7EdiFileReader(this, context),
            _ => new EdiFileReader(this, context)
        };
    }
}
