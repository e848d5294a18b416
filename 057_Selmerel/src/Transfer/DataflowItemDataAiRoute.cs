/*
 * Item data for a single-transformation step that carries a prompt and a list of outlets. Its
 * three meta objects are built together on first access to any of them. Display and inbound meta
 * hold Input and Output string elements, while outbound meta holds only Output. CreateProcessor
 * hands this data to AiRouteProcessor.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

[FlowTemplateName("AiRoute")]
public class DataflowItemDataAiRoute : DataflowItemDataWithDualMeta
{
    private MetaObject _DisplayMeta;
    private MetaObject _InboundMeta;
    private MetaObject _OutboundMeta;

    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SingleTransformation;
    public List<string> Outlets { get; set; } = new ();

    [Parameterize(ParameterValueType.Text, SupportsInterpolation = true)]
    public string Prompt { get; set; }
    

    public override IMetaObject DisplayMeta
    {
        get
        {
            if (_DisplayMeta is null)
                BuildMetaObjects();

            return _DisplayMeta;
        }
    }

    public override IMetaObject OutboundMeta
    {
        get
        {
            if (_OutboundMeta is null)
                BuildMetaObjects();

            return _OutboundMeta;
        }
    }

    public override IMetaObject InboundMeta
    {
        get
        {
            if (_InboundMeta is null)
                BuildMetaObjects();

            return _InboundMeta;
        }
    }

    public void BuildMetaObjects()
    {
        // Replaces all three meta objects at once using the current Name, so calling it again
        // discards the earlier instances.
        _DisplayMeta  = new MetaObject { Name = Name };
        _InboundMeta  = new MetaObject { Name = Name };
        _OutboundMeta = new MetaObject { Name = Name };
        PopulateMeta();
    }

    private void PopulateMeta()
    {
        var fieldsToAdd = new List<string> { "Input", "Output" };

        _DisplayMeta.AddElement(fieldsToAdd[0], DataType.String);
        _DisplayMeta.AddElement(fieldsToAdd[1], DataType.String);

        _InboundMeta.AddElement(new MetaElement("Input", DataType.String));
        _InboundMeta.AddElement(new MetaElement("Output", DataType.String));

        _OutboundMeta.AddElement(new MetaElement("Output", DataType.String));
    }

    
    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new AiRouteProcessor(context, this);
    }

    /// <summary>
    /// This override adds no messages and does not call the base check.
    /// </summary>
    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
    }
}
