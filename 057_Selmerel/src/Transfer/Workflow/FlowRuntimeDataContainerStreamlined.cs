/*
 * Builds the streamlined Input meta: a string $JobFilePath element first, then flat parameter
 * elements. Parameters come from the first external-parameter action in the saved parameter info.
 * When there is no saved info or no such action, they are read from the first parameter action in
 * the loaded document. A missing document or action leaves only the path element.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow;

internal class FlowRuntimeDataContainerStreamlined : FlowRuntimeDataContainer
{
	private const string JobFilePathNode = "$JobFilePath";

	public FlowRuntimeDataContainerStreamlined(WorkflowItemDataStartFlowJobBase itemData, JobRunOutputCreator creator)
		: base(itemData, creator)
	{
	}

	protected override MetaObject CreateInputMeta()
	{
		var meta = new MetaObject("Input");

		meta.AddElement(name: JobFilePathNode, dataType: DataType.String);

		if (TryAddParametersFromSavedInfo(meta))
		{
			return meta;
		}

		AddParametersFromDocument(meta);

		return meta;
	}

	private bool TryAddParametersFromSavedInfo(MetaObject meta)
	{
		if (ItemData.ParameterInfo is null)
		{
			return false;
		}

		ActionParameterInfo actionParameters = FindParameterAction(ItemData.ParameterInfo);
		if (actionParameters is null)
		{
			return false;
		}

		// Only single-value parameters become elements; other kinds are skipped.
		AddParametersToMeta(meta, actionParameters.Parameters.OfType<ParameterInfoSingleValue>());

		return true;
	}

	private static void AddParametersToMeta(MetaObject meta, IEnumerable<ParameterInfoSingleValue> parameters)
	{
		foreach (ParameterInfoSingleValue p in parameters)
		{
			var me = new MetaElement
			{
				Name = p.Name,
				DataType = p.DataType,
				CanRead = true,
				CanWrite = p.Direction == ParameterDirection.Input,
			};
			meta.Elements.Add(me);
		}
	}

	private static ActionParameterInfo FindParameterAction(FlowDocumentParameterInfo parameterInfo) =>
		parameterInfo.ActionParameters.FirstOrDefault(api => api.IsExternalParam);

	private void AddParametersFromDocument(MetaObject meta)
	{
		FlowDocument doc;

		if (ItemData is WorkflowItemDataStartWorkflowJobBase wf)
		{
			// Workflow items load through their meta-only path; other items use the regular
			// document load.
			doc = wf.LoadDocumentForMetaOnly();
		}
		else
		{
			doc = ItemData.LoadDocument();
		}
		
		if (doc is null)
		{
			return;
		}

		DataflowItemDataParameter variables = doc.Actions
			.Select(item => item.ItemData)
			.OfType<DataflowItemDataParameter>()
			.FirstOrDefault();

		if (variables is null)
		{
			return;
		}

		AddParametersToMeta(meta, variables.Parameters.OfType<ParameterInfoSingleValue>());
	}
}
