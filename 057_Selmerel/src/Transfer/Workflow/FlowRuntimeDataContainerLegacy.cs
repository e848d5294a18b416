/*
 * Builds the legacy Input meta: a string _JobFilePath element first, which JobRunOutputCreator
 * fills by index 0, then one child meta per action from the saved parameter info, if any.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

internal class FlowRuntimeDataContainerLegacy : FlowRuntimeDataContainer
{
	private const string JobFilePathNode = "_JobFilePath";

	public FlowRuntimeDataContainerLegacy(WorkflowItemDataStartFlowJobBase itemData, JobRunOutputCreator outputCreator)
		: base(itemData, outputCreator)
	{
	}

	protected override MetaObject CreateInputMeta()
	{
		var moInput = new MetaObject("Input");

		moInput.AddElement(name: JobFilePathNode, dataType: DataType.String);

		if (ItemData.ParameterInfo != null)
		{
			MetaObject moParameters = ItemData.ParameterInfo.GetParameterMetaByActionName();

			foreach (MetaObject obj in moParameters.Referenced)
			{
				moInput.Referenced.Add(obj);
			}
		}

		return moInput;
	}
}
