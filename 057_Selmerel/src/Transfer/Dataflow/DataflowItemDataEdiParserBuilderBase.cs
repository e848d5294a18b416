/*
 * Serves as the shared base for EDI parse and build steps. It lazily resolves an EdiMessage from
 * the transaction options through the trade partner, and TextOperationType picks the inbound or
 * outbound lookup. A build failure is recorded in ErrorInfo instead of being thrown. Design
 * changes clear the message and the partner so the next read resolves them again. The file context
 * is pushed into the options along with it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

public abstract class DataflowItemDataEdiParserBuilderBase : DataflowItemDataParserTree, IRequiresContextForMeta
{
    public override bool IsSingleProcessor => false;

    private EdiMessage _EdiMessage;
    [XmlIgnore]
    public EdiMessage EdiMessage
    {
        // Builds on demand only when dialect, version and message are all non-empty, and returns
        // null otherwise. If the build fails, _EdiMessage stays null, so the next read tries
        // again.
        get
        {
            if (_EdiMessage is null)
            {
                if (string.IsNullOrEmpty(Options.Dialect) ||
                    string.IsNullOrEmpty(Options.Version) ||
                    string.IsNullOrEmpty(Options.Message))
                {
                    return null;
                }

                BuildEdiMessage();
            }

            return _EdiMessage;
        }
        set
        {
            _EdiMessage = value;
        }
    }

    protected override IMetaObject ParsedMeta => EdiMessage;

    /// <summary>
    /// Holds the dialect, version, message, repository and partner settings that BuildEdiMessage
    /// and Verify read.
    /// </summary>
    public EdiTransactionOptions Options = new EdiTransactionOptions();

    /// <summary>
    /// Lists the custom repository and the partner profile as well as the base paths.
    /// </summary>
    public override IEnumerable<FilePath> FilePaths =>
        base.FilePaths.Concat(new SharedResourceFilePath[] { Options.CustomRepositoryPath, Options.PartnerFilePath });

    /// <summary>
    /// Adds the meta for EdiTransactionSetError, named "Errors", as a referenced object of the
    /// output.
    /// </summary>
    protected override void AddErrorCollection(WrapperMetaObject outbound)
    {
        var errorMeta = NetMetaCache.GetMeta(typeof(EdiTransactionSetError), "Errors");
        outbound.Referenced.Add(errorMeta);
    }

    /// <summary>
    /// Setting EdiMessage to null makes the next read rebuild it from the current options.
    /// </summary>
    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);

        EdiMessage = null;
        Options.Partner = null;
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        verifier.AddMessages(name, Options.Verify(Name)); ;
    }

    /// <summary>
    /// A parse step looks up the inbound message by local id, and any other type looks up the
    /// outbound message, using MessageVersion and RepositoryType. Exceptions are wrapped in a
    /// TransferException with a localized message and stored in ErrorInfo. A successful result is
    /// named Dialect_Message, so "D" and "M" give "D_M".
    /// </summary>
    protected void BuildEdiMessage()
    {
        var partner = Options.Partner;
        try
        {
            _EdiMessage = TextOperationType == TextOperationType.Parse ?
                partner.GetInboundMessageForLocalId(Options.Message, Options.MessageVersion, Options.RepositoryType)
                : partner.GetOutboundMessage(Options.Message, Options.MessageVersion, Options.RepositoryType);
        }
        catch (System.Exception exc)
        {
            var te = new TransferException(string.Format(Localizable.Messages.UnableToBuildEDIMessage_EDIRepositoryMightBeCorruptedOrMissing_P0.Text, exc.Message), exc);
            ErrorInfo = new ErrorInfo(te);
        }

        if (_EdiMessage != null)
            _EdiMessage.Name = Options.Dialect+ "_" + Options.Message;
    }

    private IFileContext _fileContext;
    [XmlIgnore]
    public IFileContext FileContext
    {
        get => _fileContext;
        // The setter also copies the context into Options, so the options always use the same
        // context as the item.
        set
        {
            _fileContext = value;
            Options.FileContext = value;
        }
    }
}
