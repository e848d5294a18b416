/*
 * Before a REST dataflow runs, either normally or as a regression baseline or current run,
 * switches its first REST request action to the Transformation role and feeds it a constant
 * "application/json" content type. Process stops for deployed documents or when no role change
 * happens. Otherwise AddConstant creates the constant action and AddMap wires its Value into the
 * request.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

public class RestPreRunModificationProcessor : IDocumentProcessor
{
    public DocumentEvents ApplicableEvents =>
        DocumentEvents.Running | DocumentEvents.RegressionBaseline | DocumentEvents.RegressionCurrent;

    public bool IsApplicable(FlowDocument document, Job job = null)
    {
        return document is RDataflowDocument;
    }

    public void Process(FlowDocument document, DocumentEvents documentEvent, Job job, IJobMonitoringInfo info)
    {
        // IsDeployed is tested first, so deployed documents are never modified.
        // TryChangeRequestRole returns false once the role is already Transformation, so running
        // Process again adds no second constant.
        if (((RDataflowDocument)document).IsDeployed ||
            !TryChangeRequestRole(document)) return;

        var actionName = AddConstant(document);
        AddMap(actionName, document);
    }

    private string AddConstant(FlowDocument document)
    {
        var itemData = new DataflowItemDataConstantValueMap() { Value = "application/json" };
        // GetUniqueName keeps the new constant from clashing with an existing action name.
        var name = document.Actions.GetUniqueName(Localizable.FlowTemplates.ConstantValue.Prefix);

        itemData.Name = name;

        var action = new FlowDocumentItemAction("ConstantValue", name) { ItemData = itemData };
        document.AddAction(action, false);

        return name;
    }

    private void AddMap(string actionName, FlowDocument document)
    {
        var requestAction = document.Actions.FirstOrDefault(x => x.ItemData is DataflowItemDataRestRequest);

        if (requestAction == null) return;

        // Example: a constant named C1 and a request named Req produce the map C1.Value to
        // Req.RequestInfo.ContentType.
        document.Maps.Add(new FlowDocumentItemMap(actionName + ".Value",
            $"{requestAction.Name}.RequestInfo.ContentType", MapType.Data));
    }

    private bool TryChangeRequestRole(FlowDocument document)
    {
        var requestAction = document.Actions.FirstOrDefault(x => x.ItemData is DataflowItemDataRestRequest);

        if (requestAction == null || requestAction.SourceActionRole == FlowActionRole.Transformation) return false;

        document.ChangeSourceRole(requestAction.Name, FlowActionRole.Transformation);

        return true;
    }
}
