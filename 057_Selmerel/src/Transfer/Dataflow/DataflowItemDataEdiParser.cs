/*
 * Describes an EDI parse step: the input is a fixed six-field string record, and the output meta
 * is the inbound EDI message. The constructor sets up the input layout. ParsedMeta returns the
 * base value until a message exists, and after that caches a layout built by OutboundTransform.
 * ActionModified clears both that cache and the base class's message. RebuildOutboundRawMeta
 * forces a new message build once dialect, version and message are all set.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("EDIParser")]
public class DataflowItemDataEdiParser : DataflowItemDataEdiParserBuilderBase, ISupportsOutboundMetaTransform
{
    public MetaObjectTransformType[] AllowedTransformations { get; } = [MetaObjectTransformType.Flatten, MetaObjectTransformType.Route, MetaObjectTransformType.Hide, MetaObjectTransformType.None];

    public ActionMetaTransform OutboundTransform { get; set; } = new();

    public DataflowItemDataEdiParser()
    {
        // TextOperationType is virtual, so this call dispatches to the most derived override even
        // inside the constructor. In this class it returns Parse, so the layout is always built.
        if (TextOperationType == TextOperationType.Parse)
        {
            BuildInboundMeta();
        }
    }

    public override TextOperationType TextOperationType => TextOperationType.Parse;

    private IMetaObject _TransformedLayout;

    protected override IMetaObject ParsedMeta
    {
        get
        {
            if (EdiMessage is null)
            {
                return base.ParsedMeta;
            }

            // The transform gets this item and so sees the current EdiMessage. The result is kept
            // until ActionModified sets _TransformedLayout to null.
            return 
                _TransformedLayout ?? 
                (_TransformedLayout = OutboundTransform.BuildDisplayLayout(this));
        }
    }
 
    [Parameterize("TradePartnerProfile")]
    public string TradePartnerProfilePath
    {
        get { return Options.PartnerFilePath.UncPath; }
        set { Options.PartnerFilePath.SetPath(value); }
    }

    public bool IsInboundMetaSameAsOutbound => false;
    public IMetaObject OutboundRawMeta => EdiMessage;
    /// <summary>
    /// With Name "P1", Dialect "D" and Message "M", BuildEdiMessage names the message "D_M", so the
    /// prefix is "P1.D_M".
    /// </summary>
    public string OutboundPathPrefix => Name + "." + OutboundRawMeta.Name;

    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);

        _TransformedLayout = null;
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new EdiMessageParser(this, context);
    }

    /// <summary>
    /// Replaces any existing InputLayout with the six string fields that carry one transaction set
    /// and its separators.
    /// </summary>
    private void BuildInboundMeta()
    {
        InputLayout = new RecordLayout();
        InputLayout.Fields.Add(new RecordField() { Name = "InterchangeControlNumber", DataType = DataType.String});
        InputLayout.Fields.Add(new RecordField() { Name = "FunctionGroupControlNumber", DataType = DataType.String});
        InputLayout.Fields.Add(new RecordField() { Name = "TransactionSetControlNumber", DataType = DataType.String});
        InputLayout.Fields.Add(new RecordField() { Name = "TransactionSetId", DataType = DataType.String});
        InputLayout.Fields.Add(new RecordField() { Name = "Text", DataType = DataType.String});
        InputLayout.Fields.Add(new RecordField() { Name = "Separators", DataType = DataType.String});
    }

    /// <summary>
    /// Returns without doing anything if any of the three settings is empty. Otherwise it rebuilds
    /// _EdiMessage directly. It does not reset _TransformedLayout.
    /// </summary>
    public void RebuildOutboundRawMeta()
    {
        if (string.IsNullOrEmpty(Options.Dialect) ||
           string.IsNullOrEmpty(Options.Version) ||
           string.IsNullOrEmpty(Options.Message))
        {
            return;
        }

        BuildEdiMessage();
    }

}
