/*
 * Defines the AI flow item data types. The context item fills default parameters and state fields
 * from the dataflow context and builds its state object from job monitoring info. The parameters
 * item derives its layout from its parameters and fills each field with the parameter's current
 * value. Value items allow no links, and event items allow no inbound links.
 */
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer;

[FlowTemplateName("AiContext")]
public class AiFlowItemDataContext : AiFlowItemDataValuesBase
{
    public override bool NeedsLayout => false;

    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;

    protected override void PopulateStateIfEmpty()
    {
        base.PopulateStateIfEmpty();
        // If either parameters or layout fields already exist, the item is left as is; only a
        // fully empty item gets defaults.
        if (Parameters.Count > 0 || StateLayout.Fields.Count > 0) return;
        var parameterInfoList = DataflowItemDataContext.GetParametersObject();
        Parameters.AddRange(parameterInfoList);
        var metaObject = FlowDocumentParameterInfo.GetParameterMeta(Name, Parameters);

        // Each meta element becomes a state field with the same name and data type.
        metaObject.Elements.Cast<IMetaElement>().ForEach(item =>
            StateLayout.AddField(item.Name, item.DataType));
    }

    public override CDataObject CreateStateObject(IJobMonitoringInfo monitoringInfo)
    {
        var dataObject = new CDataObject(StateLayout);

        DataflowItemDataContext.BuildContextDataObject(monitoringInfo, dataObject);
        return dataObject;
    }
}

[FlowTemplateName("AiParameters")]
public class AiFlowItemDataParameters : AiFlowItemDataValuesBase
{
    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;

    public override RecordLayout GetStateLayout()
    {
        var layout = new RecordLayout { Name = Name };
        // The foreach casts each parameter, so any entry that is not ParameterInfoSingleValue
        // throws InvalidCastException.
        foreach (ParameterInfoSingleValue param in Parameters)
        {
            layout.Fields.Add(new RecordField { Name = param.Name, DataType = param.DataType });
        }

        return layout;
    }
    

    public override CDataObject CreateStateObject(IJobMonitoringInfo monitoringInfo)
    {
        // The layout is rebuilt from the same parameters, so each name assigned below matches a
        // field.
        var dataObject = new CDataObject(GetStateLayout());
        foreach (ParameterInfoSingleValue param in Parameters)
        {
            dataObject[param.Name] = param.GetCurrentValue();
        }

        return dataObject;
    }
}

public abstract class AiFlowItemDataValuesBase : AiFlowItemData, IHasParameterInfoList
{
    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;
    /// <summary>
    /// Value items accept no links in either direction, unlike events, which still allow outbound
    /// links.
    /// </summary>
    public override bool AllowInboundLinks => false;
    public override bool AllowOutboundLinks => false;

    public ParameterInfoList Parameters { get; set; } = [];
}

public abstract class AiFlowItemDataEvent : AiFlowItemData
{
    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;
    public override bool AllowInboundLinks => false;
}

public abstract class AiFlowItemDataStartEvent : AiFlowItemDataEvent
{
    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;
}

[FlowTemplateName("AiTimerEvent")]
public class AiFlowItemDataTimer : AiFlowItemDataEvent
{
    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;
}
