/*
 * Creates the Output meta and the run-time data objects for a job run item. CreateOutboundMeta
 * defines seven fixed output elements and, when not streamlined, appends the output parameters of
 * the document's variables action. CreateDataObject expects the container's root meta, with Input
 * at index 0 and Output at index 1. It fills the job path and matching variables into Input, then
 * builds Output from the monitoring info. In legacy mode, output variables are converted, written
 * and traced, and dataflow record counts are copied when the meta has them.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;

namespace Selmerel.Transfer.Workflow;

internal class JobRunOutputCreator
{
	public const string STR_Status = nameof(JobMonitoringInfoBase.Status);
	public const string STR_ErrorMessage = "ErrorMessage";
	public const string STR_ErrorStack = "ErrorStack";
	public const string STR_CompletedSuccessfully = "CompletedSuccessfully";
	public const string STR_JobId = "JobId";
	public const string STR_ParentJobId = "ParentJobId";
	public const string STR_SessionId = nameof(JobMonitoringInfoBase.SessionId);
	internal readonly bool IsStreamlined;

	public string JobFilePath;

	public JobRunOutputCreator(bool isStreamlined = true)
	{
		IsStreamlined = isStreamlined;
	}

	internal virtual MetaObject CreateOutboundMeta(FlowDocument document = null)
	{
		var moRet = new MetaObject("Output");

		moRet.AddElement(STR_Status, DataType.String);
		moRet.AddElement(STR_ErrorMessage, DataType.String);
		moRet.AddElement(STR_ErrorStack, DataType.String);
		moRet.AddElement(STR_CompletedSuccessfully, DataType.Boolean);
		moRet.AddElement(STR_JobId, DataType.Integer);
		moRet.AddElement(STR_ParentJobId, DataType.Integer);
		moRet.AddElement(STR_SessionId, DataType.Integer);

		if (document == null)
		{
			return moRet;
		}
		
		FlowDocumentItemAction varsAction = document.GetVariablesAction();
		
		if (varsAction == null)
		{
			return moRet;
		}
		
		if (!IsStreamlined)
		{
			foreach (ParameterInfoSingleValue param in ((DataflowItemDataParameter)varsAction.ItemData).GetOutputParameters())
			{
				moRet.AddElement(param.Name, param.DataType);
			}
		}

		return moRet;
	}

	protected void AddIfMissing(MetaObject meta, string name)
	{
		// Checking first avoids a duplicate element when an output parameter already has this
		// name.
		if (!meta.Elements.Contains(name))
		{
			meta.AddElement(name, DataType.Integer);
		}
	}

	internal virtual IDataObject CreateDataObject(IMetaObject meta, ITaskMonitoringInfo info)
	{
		var doRoot = new RecordObject(meta);
		var doInput = new RecordObject(meta.GetReferencedAt(0));

		doRoot.SetReferenced(doInput, 0);
		// Index 0 is the job path element that both runtime containers add first to their Input
		// meta.
		doInput.SetValue(0, JobFilePath);

		if (info is JobMonitoringInfoBase jobInfoLegacy)
		{
			// Input variables are applied after output variables, so on a shared name the input
			// value is the one left; names absent from the Input meta are ignored.
			foreach (NameValue infoParam in jobInfoLegacy.OutputVariables.Concat(jobInfoLegacy.InputVariables))
			{
				int index = doInput.Meta.GetElementIndex(infoParam.Name);
				if (index >= 0)
				{
					doInput.SetValue(infoParam.Name, infoParam.Value);
				}
			}
		}

		RecordObject doOutput = CreateOutputObject(meta, info);

		doRoot.SetReferenced(doOutput, 1);

		return doRoot;
	}

	public RecordObject CreateOutputObject(IMetaObject meta, ITaskMonitoringInfo info)
	{
		if (info == null)
		{
			return new RecordObject(meta);
		}

		var result = new RecordObject(meta.GetReferencedAt(1));

		result.SetValue(STR_Status, info.Status.ToString());

		result.SetValue(STR_JobId, info.Id);
		result.SetValue(STR_ParentJobId, info.ParentId);

		// This checks the Output child's elements, the meta that receives the value.
		if (result.Meta.Elements.IndexOf(STR_SessionId) >= 0)
		{
			result.SetValue(STR_SessionId, info.SessionId);
		}

		// With error info, message and stack are written and CompletedSuccessfully is left unset;
		// otherwise only CompletedSuccessfully is set, to true.
		if (info.ErrorInfo != null)
		{
			result.SetValue(STR_ErrorMessage, info.ErrorInfo.Message);
			result.SetValue(STR_ErrorStack, info.ErrorInfo.StackTrace);
		}
		else
		{
			result.SetValue(STR_CompletedSuccessfully, true);
		}

		AddLegacyOutputItems(meta, info, result);

		return result;
	}

	private void AddLegacyOutputItems(IMetaObject meta, ITaskMonitoringInfo info, RecordObject obj)
	{
		if (IsStreamlined)
		{
			return;
		}
		
		if (info is JobMonitoringInfoBase jobInfo)
		{
			foreach (NameValue param in jobInfo.OutputVariables)
			{
				// Each output variable is converted to its declared type before being written to
				// the element of the same name.
				var convertedValue = GetConvertedValue(param.Value, param.DataType);
				obj.SetValue(param.Name, convertedValue);
				AddVariableTraceItem(meta, info, param);
			}

			SetBackwardCompatibilityVariables(obj, jobInfo);
		}
	}

	protected object GetConvertedValue(object value, DataType dataType)
	{
		object convertedValue;

		// Null and empty strings become null, strings that still need parameter resolving are kept
		// as text, and other values go through type conversion; for example "" yields null.
		if (value == null)
		{
			convertedValue = null;
		}
		else if (value is string stringValue)
		{
			if (string.IsNullOrEmpty(stringValue))
			{
				convertedValue = null;
			}
			else
			{
				var newStringValue = stringValue;

				if (ParameterContext.NeedsResolving(newStringValue))
				{
					convertedValue = newStringValue;
				}
				else
				{
					convertedValue = ResoveValueForType(value, dataType);
				}
				
			}
		}
		else
		{
			convertedValue = ResoveValueForType(value, dataType);
		}

		return convertedValue;
	}
	
	private object ResoveValueForType(object value, DataType dataType)
	{
		// The value is converted only if it is valid for the target type and the conversion
		// succeeds; otherwise the original value is returned unchanged.
		if (ValueConverter.IsValueValidForType(value, dataType.GetSystemType(), false))
		{
			object outGoingData = null;

			if (ValueConverter.TryConvertIncomingData(value, dataType.GetSystemType(), out outGoingData))
			{
				return outGoingData;
			}
		}

		return value;
	}

	private static void AddVariableTraceItem(IMetaObject meta, ITaskMonitoringInfo info, NameValue variable)
	{
		// ActionName is the root meta's name, which the runtime container sets from the item name.
		var traceItem = new TraceItem
		{
			Message = string.Format(Localizable.Messages.VariableP0_ValueP11.Text, variable.Name, variable.Value),
			ActionName = meta.Name,
			TraceEvent = TraceEvent.WorkflowAssignGlobalActionOutputVariableValue,
			Level = FileTraceLevel.Info,
			Severity = TraceSeverity.Notice,
		};

		// Messages over 400 characters are cut to 400 and suffixed with "...", so a 450-character
		// message becomes 403 characters.
		traceItem.Message = traceItem.Message.Length > 400 ?
			traceItem.Message.Substring(0, 400) + "..." :
			traceItem.Message;

		info.TraceWriter.Write(traceItem);
	}

	private void SetBackwardCompatibilityVariables(RecordObject obj, JobMonitoringInfoBase info)
	{
		if(info is not DataflowMonitoringInfo)
		{
			return;
		}
		// Only the legacy dataflow creator adds RecordsRead, and it adds all three count elements
		// together, so this single check guards all three writes.
		if (!obj.Meta.Elements.Contains(DataflowRunOutputCreator.STR_RecordsRead))
		{
			return;
		}
		var dfInfo = (DataflowMonitoringInfo)info;
		
		obj.SetValue(DataflowRunOutputCreator.STR_RecordsRead, dfInfo.RecordsRead);
		obj.SetValue(DataflowRunOutputCreator.STR_RecordsWithErrors, dfInfo.RecordsWithErrors);
		obj.SetValue(DataflowRunOutputCreator.STR_RecordsWithWarnings, dfInfo.RecordsWithWarnings);
	}
}
