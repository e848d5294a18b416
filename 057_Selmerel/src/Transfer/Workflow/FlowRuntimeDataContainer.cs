/*
 * Builds and caches the job item's combined meta: a root named after the item, with an Input child
 * at index 0 from the subclass and an Output child at index 1 from the output creator. The first
 * successful build is stored in SavedOutboundMeta, and later builds reuse its Output child, so
 * after Reset only the Input side is built again. When building fails, the error is recorded on
 * the item and the previously saved meta, possibly null, is returned. CreateOutput turns
 * monitoring info into data shaped by this meta.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

internal abstract class FlowRuntimeDataContainer
{
	private IMetaObject _DisplayMeta;
	public IMetaObject InboundMeta => DisplayMeta;
	public IMetaObject OutboundMeta => DisplayMeta;
	protected readonly JobRunOutputCreator OutputCreator;
	protected WorkflowItemDataStartFlowJobBase ItemData;

	protected abstract MetaObject CreateInputMeta();

	/// <summary>
	/// Built on first access and cached until Reset; a failed build that returned null is tried
	/// again on the next access.
	/// </summary>
	public IMetaObject DisplayMeta => _DisplayMeta ?? (_DisplayMeta = BuildMetas());

	public FlowRuntimeDataContainer(WorkflowItemDataStartFlowJobBase itemData, JobRunOutputCreator outputCreator)
	{
		ItemData = itemData;
		OutputCreator = outputCreator;
		OutputCreator.JobFilePath = itemData.JobFilePath.UncPath;
	}

	private MetaObject BuildMetas()
	{
		ErrorInfo GetResourceCatalogNotFoundExceptionInfo(Exception ex)
		{
			if (ex.GetBaseException() is not CPException cpException)
			{
				return new ErrorInfo(ex);
			}

			if (cpException.ErrorInfo == null ||
				cpException.ErrorInfo.ExceptionClassName != typeof(ResourceCatalogArtifactNotFoundException).ToString())
			{
				return new ErrorInfo(ex);
			}

			//if it is, we replace the message in ErrorInfo to avoid truncation of the stack trace which was intendedly made large
			return new ErrorInfo(ex)
			{
				Message = cpException.Message,
			};
		}

		try
		{
			var moWorkflowJob = new MetaObject(ItemData.Name);

			moWorkflowJob.Referenced.Add(CreateInputMeta());
			moWorkflowJob.Referenced.Add(CreateOutputMeta(ItemData));

			ItemData.SavedOutboundMeta = moWorkflowJob;

			return moWorkflowJob;
		}
		catch (Exception ex)
		{
			//We handle ResourceCatalogArtifactNotFoundException when job is not ready as normal 
			ErrorInfo exInfo = GetResourceCatalogNotFoundExceptionInfo(ex);

			ItemData.ErrorInfo = exInfo;

			return ItemData.SavedOutboundMeta;
		}
	}

	public void Reset()
	{
		_DisplayMeta = null;
		ItemData.ErrorInfo = null;
	}

	public IDataObject CreateOutput(ITaskMonitoringInfo info)
	{
		// Read again on each call so that a path changed after construction reaches the Input
		// record.
		OutputCreator.JobFilePath = ItemData.JobFilePath.UncPath;

		return OutputCreator.CreateDataObject(OutboundMeta, info);
	}

	private MetaObject CreateOutputMeta(WorkflowItemDataStartFlowJobBase itemData)
	{
		if (TryGetSavedOutputMeta(itemData, out var outputMeta))
		{
			return outputMeta;
		}

		// In streamlined mode the output creator adds nothing that depends on the document, so the
		// document is not loaded.
		if (CanCreateOutputMetaWithoutDocument())
		{
			return OutputCreator.CreateOutboundMeta(null);
		}

		return CreateOutputMetaFromDocument(itemData);
	}

	private static bool TryGetSavedOutputMeta(WorkflowItemDataStartFlowJobBase itemData, out MetaObject outputMeta)
	{
		outputMeta = null;
		if (itemData.SavedOutboundMeta == null || itemData.SavedOutboundMeta.Referenced.Count <= 1)
		{
			return false;
		}
		outputMeta = itemData.SavedOutboundMeta.Referenced[1] as MetaObject;
		return outputMeta != null;
	}

	private bool CanCreateOutputMetaWithoutDocument()
	{
		return OutputCreator.IsStreamlined;
	}

	private MetaObject CreateOutputMetaFromDocument(WorkflowItemDataStartFlowJobBase itemData)
	{
		FlowDocument doc = null;
		try
		{
			doc = ItemData.LoadDocument();
		}
		catch (Exception ex)
		{
			// A load failure is recorded rather than thrown, and the meta is then built without a
			// document, keeping only the document-independent elements.
			itemData.ErrorInfo = new ErrorInfo(ex);
		}

		return OutputCreator.CreateOutboundMeta(doc);
	}
}
