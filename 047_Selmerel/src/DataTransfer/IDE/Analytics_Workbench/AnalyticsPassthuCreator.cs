/*
 * Creates a passthrough action for an existing action and wires it into the dataflow. The
 * passthrough receives cloned copies of the action's layout fields, and the original fields have
 * their expressions cleared. The passthrough is added to the dataflow if it is not already there.
 * It is then mapped from the document's preview action for each field name the two share.
 */
using Selmerel.Core;
using Selmerel.QueryEditor;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.IDE.Analytics_Workbench;

internal class AnalyticsPassthuCreator
{
    public AnalyticsPassthuCreator(DataflowDocument dataflow, FlowDocumentItemAction action)
    {
        DataflowDocument = dataflow;
        Action = action;
    }

    private DataflowDocument DataflowDocument { get; }
    private FlowDocumentItemAction Action { get; }

    public FlowDocumentItemAction PrependPassthru()
    {
        var passthru = GeneratePassthru();
        if (Action.ItemData is IHasLayout itemData)
        {
            // Each field is cloned before its Expression is cleared on the original.
            foreach (BaseField field in itemData.Layout.Fields)
            {
                passthru.Layout.Fields.Add(field.CloneWithXmlSerialization());
                field.Expression = string.Empty;
            }
        }

        // A fresh Passthru2 action is created, and then its item data and name are replaced by
        // those of the generated passthrough.
        var existingAction = AnalyticsActionCreator.CreateNewAction("Passthru2");
        SetItemData(new AnalyticsContext { ItemData = passthru }, existingAction);
        // The Contains check prevents the same action from being added twice.
        if (!DataflowDocument.Actions.Contains(existingAction))
        {
            DataflowDocument.AddAction(existingAction, "Passthru2", false);
        }

        AddMaps(passthru, existingAction);
        return existingAction;
    }

    private void AddMaps(
        DataflowItemDataPassthrough2 itdPassthru,
        FlowDocumentItemAction passthruAction
    )
    {
        // Maps start at the document's preview action, not at Action. Only elements whose name
        // matches a passthrough field are mapped; for example, element Amount maps
        // PreviewName.Amount to PassthruName.Amount.
        foreach (IMetaElement element in DataflowDocument.PreviewAction.OutboundMeta.Elements)
        {
            if (itdPassthru.Layout.Fields.Contains(element.Name))
            {
                var map = new FlowDocumentItemMap
                {
                    Start = $"{DataflowDocument.PreviewAction.Name}.{element.Name}",
                    End = $"{passthruAction.Name}.{element.Name}",
                };
                DataflowDocument.Maps.Add(map);
            }
        }
    }

    protected DataflowItemDataPassthrough2 GeneratePassthru()
    {
        var itemData = (DataflowItemDataPassthrough2)
            AnalyticsActionCreator.CreateNewAction("Passthru2").ItemData;

        SetUniqueName();
        return itemData;

        void SetUniqueName()
        {
            // The name is made unique against the document's actions, so repeated calls give
            // distinct passthrough names.
            var name = DataflowDocument.Actions.GetUniqueName(itemData.Name);
            itemData.Rename(itemData.Name, name);
        }
    }

    private void SetItemData(AnalyticsContext context, FlowDocumentItemAction action)
    {
        // With null item data, the action keeps its own item data and name.
        if (context.ItemData is not null)
        {
            action.ItemData = context.ItemData;
            action.Name = context.ItemData.Name;
        }
    }
}
