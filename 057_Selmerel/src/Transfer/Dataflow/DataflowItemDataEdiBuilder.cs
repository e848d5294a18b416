/*
 * Describes an EDI build step in a dataflow, where the base class creates the message as an
 * outbound message because TextOperationType is Build. InboundRawMeta2 assembles a wrapper meta
 * from that message, a fixed set of output elements and, if enabled, an error collection, then
 * caches it. ParsedMeta falls back to the base value until a message exists, and after that caches
 * a layout produced by InboundTransform. ActionModified clears only that layout cache.
 * CreateProcessor hands the configured item to an EdiMessageBuilder at run time.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("EdiBuilder")]
public class DataflowItemDataEdiBuilder : DataflowItemDataEdiParserBuilderBase, ISupportsInboundMetaTransform
{
    public bool AddLineAfterSegment;

    public override TextOperationType TextOperationType => TextOperationType.Build;

    public MetaObjectTransformType[] AllowedTransformations { get; } = [MetaObjectTransformType.Merge, MetaObjectTransformType.Hide, MetaObjectTransformType.None];

    public ActionMetaTransform InboundTransform { get; set; } = new();

    public bool IncludeEnvelope { get; set; }

    public DataflowItemDataEdiBuilder()
    {
        // Options is set by the base class's field initializer, so it already exists here and its
        // partner info can be changed.
        Options.Partner.PartnerInfo.PreserveDateTime = false;
    }

    private IMetaObject _InboundRawMeta;
    /// <summary>
    /// The wrapper is built on the first read and then returned unchanged on every later read.
    /// ActionModified in this class resets only _TransformedLayout, so this cached object is kept
    /// across edits.
    /// </summary>
    public IMetaObject InboundRawMeta2
    {
        get
        {
            if (_InboundRawMeta != null)
            {
                return _InboundRawMeta;
            }

            // Reading EdiMessage can trigger the base class's lazy build, and it returns null
            // while dialect, version or message is unset. In that case the wrapper holds only the
            // output elements.
            WrapperMetaObject outbound = new WrapperMetaObject() { Name = Name};
            if (EdiMessage != null)
            {
                outbound.Referenced.Add(EdiMessage);
            }

            // The order is the message reference first, then the envelope and control elements,
            // and last the optional error collection.
            AddBuildOutputElements(outbound);

            if (ShowErrorCollection)
            {
                AddErrorCollection(outbound);
            }

            _InboundRawMeta = outbound;
            
            return _InboundRawMeta;
        }
    }

    private IMetaObject _TransformedLayout;

    protected override IMetaObject ParsedMeta
    {
        get
        {
            if (EdiMessage is null)
            {
                return base.ParsedMeta;
            }

            if (_TransformedLayout != null)
            {
                return _TransformedLayout;
            }

            // The layout is derived from this item, with its EdiMessage as the raw inbound meta.
            // It is computed once and reused until ActionModified sets the cache back to null.
            var layout = InboundTransform.BuildDisplayLayout(this);
            _TransformedLayout = layout;

            return _TransformedLayout;
        }
    }

    [Parameterize("TradePartnerProfile")]
    public string TradePartnerProfilePath 
    {
        get { return Options.PartnerFilePath.UncPath; }
        set { Options.PartnerFilePath.SetPath(value); }
    }

    /// <summary>
    /// Returns the live message, not the cached InboundRawMeta2 wrapper.
    /// </summary>
    public IMetaObject InboundRawMeta => EdiMessage;

    public bool IsInboundMetaSameAsOutbound => false;

    public string InboundPathPrefix => string.Empty;

    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);

        _TransformedLayout = null;
    }
    
    /// <summary>
    /// The interchange and function group header segments are referenced only when a dialect
    /// provider exists and IncludeEnvelope is set. The five control and text elements are added in
    /// every case.
    /// </summary>
    protected override void AddBuildOutputElements(WrapperMetaObject outbound)
    {
        if (Options.DialectProvider != null && IncludeEnvelope)
        {
            // preload meta these so the lookup does not need to search repos
            var isa = Options.Partner.Persister.LoadSegment(Options.DialectProvider.StartInterchange, Options.Version, Options.RepositoryType, false);
            var gs = Options.Partner.Persister.LoadSegment(Options.DialectProvider.StartFunctionGroup, Options.Version, Options.RepositoryType, false);
            outbound.AddReferenced(isa);
            outbound.AddReferenced(gs);
        }

        outbound.AddElement("FunctionGroupControlNumber", DataType.String);
        outbound.AddElement("TransactionSetControlNumber", DataType.String);
        outbound.AddElement("TransactionSetId", DataType.String);
        outbound.AddElement("HasErrors", DataType.Boolean);
        outbound.AddElement("Text", DataType.String);
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new EdiMessageBuilder(this, context);
    }
}
