/*
 * Extends the job output shape for dataflow runs. When not streamlined, the output meta gains
 * integer RecordsRead, RecordsWithErrors and RecordsWithWarnings elements. It also gains an
 * Actions child holding one meta per document action, each with Input, Output and Errors counts.
 * At run time CreateDataObject fills those action records from DataflowMonitoringInfo. In
 * streamlined mode both overrides return the base result unchanged.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

internal class DataflowRunOutputCreator(bool isStreamlined) : JobRunOutputCreator(isStreamlined)
{
	public const string STR_RecordsRead = nameof(DataflowMonitoringInfo.RecordsRead);
	public const string STR_RecordsWithErrors = nameof(DataflowMonitoringInfo.RecordsWithErrors);
	public const string STR_RecordsWithWarnings = nameof(DataflowMonitoringInfo.RecordsWithWarnings);
	private const string STR_Input = "Input";
	private const string STR_Output = "Output";
	private const string STR_Errors = "Errors";

	internal override MetaObject CreateOutboundMeta(FlowDocument document = null)
	{
		var moRet = base.CreateOutboundMeta(document);

		// Runs after the base meta is built, so AddIfMissing skips any record-count name that
		// already arrived as an output parameter.
		AddLegacyRecordCounts(document, moRet);

		return moRet;
	}

	private void AddLegacyRecordCounts(FlowDocument document, MetaObject meta)
	{
		if (IsStreamlined)
		{
			return;
		}

		AddIfMissing(meta, STR_RecordsRead);
		AddIfMissing(meta, STR_RecordsWithErrors);
		AddIfMissing(meta, STR_RecordsWithWarnings);
		AddActionStats(meta, document);
	}

	private void AddActionStats(MetaObject meta, FlowDocument document)
	{
		var moActions = new MetaObject("Actions");

		// The Actions child is attached even when the document is null, so AddActionLevelOutput
		// can still find it by name and simply gets no action entries.
		meta.Referenced.Add(moActions);

		if (document == null)
		{
			return;
		}

		//add child meta object for each action
		foreach (FlowDocumentItemAction action in document.Actions)
		{
			MetaObject moAction = CreateActionMeta(action);

			moActions.Referenced.Add(moAction);
		}
	}

	private MetaObject CreateActionMeta(FlowDocumentItemAction action)
	{
		var moAction = new MetaObject(action.Name);

		moAction.AddElement(name: STR_Input, dataType: DataType.Integer);
		moAction.AddElement(name: STR_Output, dataType: DataType.Integer);
		moAction.AddElement(name: STR_Errors, dataType: DataType.Integer);

		return moAction;
	}

	internal override IDataObject CreateDataObject(IMetaObject meta, ITaskMonitoringInfo info)
	{
		var doRoot = (CDataObject)base.CreateDataObject(meta, info);

		if (IsStreamlined || info is not DataflowMonitoringInfo dfInfo)
		{
			return doRoot;
		}

		//Legacy: add actions output info
		AddActionLevelOutput(meta, doRoot, dfInfo);

		return doRoot;
	}

	private void AddActionLevelOutput(IMetaObject meta, CDataObject obj, DataflowMonitoringInfo dfInfo)
	{
		// Index 1 is the Output child that the runtime container places after Input; monitored
		// actions whose names are not in the Actions meta are skipped by the filter below.
		IMetaObject moOut = meta.Referenced[1];
		IMetaObject moActions = moOut.Referenced["Actions"];
		var actions = new RecordObject(moActions); //"Actions"

		foreach (ActionMonitoringInfo infoAction in dfInfo.Actions.Where(item => actions.Meta.GetReferencedIndex(item.Name) >= 0))
		{
			RecordObject action = CreateAction(actions, infoAction);
			int index = moActions.GetReferencedIndex(infoAction.Name);

			actions.SetReferenced(action, index);
		}

		int out_index = moOut.GetReferencedIndex(moActions.Name);

		((RecordObject)obj.GetReferenced(1)).SetReferenced(actions, out_index);
	}

	private RecordObject CreateAction(RecordObject actions, ActionMonitoringInfo infoAction)
	{
		IDataObject oAction = actions.GetReferenced(infoAction.Name);

		var result = new RecordObject(oAction);

		result.SetValue(STR_Input, infoAction.InputCount);
		// The Output count carries the processed count reported by the monitoring info.
		result.SetValue(STR_Output, infoAction.ProcessedCount);
		result.SetValue(STR_Errors, infoAction.ErrorCount);

		return result;
	}
}
