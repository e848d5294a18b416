/*
 * Shared base for the column selection commands. OnBuildImp collects the named columns that exist
 * in the current action's layout and creates an Expression action. The subclass's AddFieldsAndMap
 * then decides which fields and maps the action gets, and finally the action is added to the
 * dataflow.
 */
using Selmerel.Parsers.Atl;

namespace Selmerel.Transfer;

internal abstract class AtlSelectColumnsBuilderBase : AtlCommandFlowBuilder
{
	protected abstract void AddFieldsAndMap(AtlFlowBuilderContext context, FlowDocumentItemAction source, FlowDocumentItemAction target, IReadOnlySet<string> selectedColumns);

	protected AtlSelectColumnsBuilderBase(AtlCommand command)
		: base(command)
	{
	}

	protected FlowDocumentItemAction OnBuildImp(AtlFlowBuilderContext context, bool isInclude)
	{
		var atlSelectColumnsBase = (AtlSelectColumnsBase)Command;
		FlowDocumentItemAction flowDocumentItemAction = context.CurrentDataset.CurrentAction;
		BaseLayout layout = flowDocumentItemAction.GetLayout();
		// Names missing from the current layout are dropped without error, and repeated names
		// collapse into one set entry.
		HashSet<string> selectedColumns = (from item in atlSelectColumnsBase.Columns.Nodes.Select((AtlColumn item) => item.Name.Token)
			where layout.Fields.Contains(item)
			select item).ToHashSet();
		// The unique name is requested by the base command type rather than by the command
		// instance.
		FlowDocumentItemAction action = context.CreateAction("Expression", context.GetUniqueActionNameFromActionNameProvider(typeof(AtlSelectColumnsBase)));
		AddFieldsAndMap(context, flowDocumentItemAction, action, selectedColumns);
		context.Dataflow.Actions.Add(action);
		return action;
	}
}
