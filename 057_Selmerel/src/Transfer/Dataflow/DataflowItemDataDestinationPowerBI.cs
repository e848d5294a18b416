/*
 * Describes a flow destination that sends records to a Power BI dataset table, holding the
 * dataset, table and authentication settings as XML attributes and a plain record layout for the
 * fields. Verify checks the layout and the required names and token. BuildLayout either keeps the
 * current layout or rebuilds it from its spec. CreateProcessor hands the whole item to a
 * PowerBIWriter at run time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;
using Selmerel.Localization;

using Selmerel.Transfer;
namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("PowerBIDest")]
public class DataflowItemDataDestinationPowerBI : DataflowItemDataWithLayout, IHasSourceFieldPaths
{
    public readonly int BufferSize = 10000;

    [XmlAttribute]
    public int ConnectionTimeOut = 90000;

    [XmlAttribute]
    public string Token { get; set; }

    [XmlAttribute]
    public string RefreshToken { get; set; }

    [Parameterize(ParameterValueType.Password)]
    [XmlAttribute]
    public string ClientId { get; set; }

    [XmlAttribute]
    public string DatasetId { get; set; }

    [XmlAttribute]
    public string TableName { get; set; }

    [XmlAttribute]
    public string DatasetName { get; set; }

    [XmlAttribute]
    public bool IsCreateNewDataset { get; set; }

    [XmlAttribute]
    public string ExpireOnDate { get; set; }

    public static PBIconnectionInfo CurrentInstance;

    /// <summary>
    ///     Initializes a new instance of <see cref="DataflowItemDataDestinationPowerBI" /> class.
    /// </summary>
    public DataflowItemDataDestinationPowerBI()
    {
        Layout = new RecordLayout();
        // Every new instance starts with one write port per action; the setting is a public
        // property and can be changed afterwards.
        PortType = WritePortType.OneForEachAction;
    }

    protected override RecordType RecordType => RecordType.Record;
    /// <summary>
    /// Adds FromSpec to the base modes, so BuildLayout can be asked to rebuild the layout from its
    /// LayoutSpecInfo.
    /// </summary>
    public override LayoutBuildingModes SupportedLayoutBuildingModes => base.SupportedLayoutBuildingModes | LayoutBuildingModes.FromSpec;

    public override FieldPropertyTypes[] SupportedFieldProperties
    {
        get
        {
            var fieldProperties = new List<FieldPropertyTypes>
            {
                FieldPropertyTypes.Name,
                FieldPropertyTypes.Header,
                FieldPropertyTypes.DataType,
                FieldPropertyTypes.Description
            };

            // SourceFieldPath goes in front, so with paths on the array has five entries starting
            // with it, and four otherwise.
            if (UsesSourceFieldPaths)
            {
                fieldProperties.Insert(0, FieldPropertyTypes.SourceFieldPath);
            }

            return fieldProperties.ToArray();
        }
    }

    public WritePortType PortType { get; set; }
    public List<string> SourceFieldPaths { get; set; }
    public bool UsesSourceFieldPaths { get; set; }
    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Destination;

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        // Layout problems are collected first and added in one call; the three checks below each
        // add one error, so an item missing all three values reports three extra errors.
        var layoutContext = new LayoutVerificationContext(Layout);
        verifier.AddMessages(Name, layoutContext.Errors);

        if (string.IsNullOrEmpty(TableName))
        {
            verifier.AddMessage(name, Localizable.Messages.TableNameMustBeProvided1.Text, MessageType.Error);
        }

        if (string.IsNullOrEmpty(DatasetName))
        {
            verifier.AddMessage(name, Localizable.Messages.DatasetNameMustBeProvided.Text, MessageType.Error);
        }

        if (string.IsNullOrEmpty(Token))
        {
            verifier.AddMessage(name, Localizable.Messages.AuthenticationIsRequiredWithValidClientID.Text, MessageType.Error);
        }
    }

    public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
    {
        if (mode == LayoutBuildingModes.Default)
        {
            BuildDefaultLayout(context);
        }
        else if (mode == LayoutBuildingModes.FromSpec)
        {
            CreateLayoutUsingLayoutSpecInfo(context);
        }
    }
    
    private void BuildDefaultLayout(IFlowContext context)
    {
        // The cast throws if Layout is not a RecordLayout; otherwise the Default mode leaves the
        // current layout as it is.
        var layout = (RecordLayout)Layout;
        Layout = layout;
    }

    private void CreateLayoutUsingLayoutSpecInfo(IFlowContext context)
    {
        var layout = (RecordLayout)Layout;
        // The new layout is built from the spec stored on the current one and replaces it; any
        // mode other than Default or FromSpec changes nothing.
        var builderFromLayoutSpec = new PowerBILayoutBuilderFromSpec(layout.LayoutSpecInfo);
        var newLayout = (RecordLayout)builderFromLayoutSpec.Build(context);
        Layout = newLayout;
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new PowerBIWriter(this, context);
    }
    
    /// <summary>
    /// Any object path is accepted as a new element.
    /// </summary>
    public override bool CanAddElement(string objectPath)
    {
        return true;
    }
}
