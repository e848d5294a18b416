/*
 * Parses AQL text into a query context and turns each of its actions into a dataflow source,
 * chaining each action onto its parent's. The public BuildFlow must run before BaseSource is read,
 * because AqlContext is only assigned there. Filters are distributed before any source is added.
 * Output is attached to the last action and used as the preview.
 */
using System.Diagnostics;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Aql;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

[DebuggerDisplay("{GetType().Name} {AqlText}")]
public class AqlDataflowBuilder : DataModelFlowBuilderSource
{
	public readonly string AqlText;
	private readonly DataModelInfo DataModelInfo;
	private AqlQueryContext AqlContext;

	public AqlDataflowBuilder(DataModelInfo model, string aqlText, DataModelSyncSetting syncSettings = null,
		DataModelEntitySync sync = null, DataflowDocument document = null, DataModelInfo dataModelInfo = null) : base(model, 
		new DataModelSyncGeneratorContext(syncSettings), sync?.Name, document)
	{
		AqlText = aqlText;
		DataModelInfo = dataModelInfo;
	}

	public FlowDocumentItemAction BaseSource => AqlContext.Actions.Values.FirstOrDefault(item => item.IsBaseEntity)?.SourceAction;
		
	/// <summary>
	/// Builds into a fresh document, which is then the same object as AqlContext.Dataflow, and
	/// names it AqlFlow.
	/// </summary>
	protected override DataflowDocument BuildFlow()
	{
		var dataflow = new DataflowDocument();
		BuildFlow(dataflow);
		AqlContext.Dataflow.Name = "AqlFlow";
		return AqlContext.Dataflow;
	}

	public override void BuildFlow(DataflowDocument dataflow)
	{
		AqlContext = new AqlQuerySyntaxTreeBuilder(ModelInfo, AqlText).Build();
		AqlContext.Dataflow = dataflow;
		AqlContext.DistributeFilters();
		
		// Text that yields no actions is rejected here, before any source is created.
		if (AqlContext.Actions.Count == 0)
		{
			throw new AqlException(string.Format(Localizable.Messages.QueryDidNotContainAnyDataFromTheDatabase.Text)); 
		}
		
		var actions = AqlContext.Actions.Values.ToArray();

		foreach (var action in actions)
		{
			AddAction(action.Path);
		}

		AqlContext.LastActionInfo.AddOutput();

		AqlContext.Dataflow.PreviewAction = AqlContext.Output;
		AqlContext.Dataflow.AutoLayoutOnNextLoad = true;
	}

	/// <summary>
	/// Recursion adds the parents first. For path A.B.C, A is added, then A.B, then A.B.C, each
	/// handed its parent's info. The IsAdded check skips actions that are already added, such as a
	/// parent shared by several children.
	/// </summary>
	private void AddAction(string path)
	{
		var actionInfo = AqlContext.GetActionInfo(path);

		if (actionInfo.IsAdded)
		{
			return;
		}
			
		if (path.GetNodeCount() > 1)
		{
			var parentPath = path.RemoveNode(path.GetNodeCount() - 1);
			AddAction(parentPath);
			var parentInfo = AqlContext.Actions[parentPath];
			actionInfo.AddSourceAction(parentInfo, DataModelInfo);
		}
		else
		{
			actionInfo.AddSourceAction(null, DataModelInfo);
		}
	}
}
