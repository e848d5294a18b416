/*
 * Preview counterpart of JobInfoBuilder that produces a PreviewJobInfo with fewer fields plus the
 * preview column options of a dataflow view process. It keeps the same refresh-then-copy order and
 * the same rule for attaching monitoring info.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataModel;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.Server
{
	public class JobInfoBuilderPreview
	{
		public PreviewJobInfo BuildJobInfo(IProcess process, bool saveMonitoringInfo)
		{
			if (saveMonitoringInfo)
			{
				process.UpdateMonitoringInfo();
			}

			var processBase = process as ProcessBase;
			var monitoringInfo = process.GetMonitoringInfoCopy(null) as JobMonitoringInfoBase;

			// Name falls back to the process's own name, and column options are read from the
			// process cast to DataflowViewServerProcess.
			var jobInfo = new PreviewJobInfo(monitoringInfo)
			{
				Status = monitoringInfo.Status.GetDescription(),
				Id = process.Id,
				Name = monitoringInfo.Name ?? process.Name,
				ServerName = process.ServerName,
				ErrorInfo = monitoringInfo.ErrorInfo,
				StartTime = monitoringInfo.StartTime,
				EndTime = monitoringInfo.EndTime,
				PreviewColumnOptions = (process as DataflowViewServerProcess).PreviewColumnOptions,
			};

			if (!monitoringInfo.IsProcessRunning | saveMonitoringInfo)
				jobInfo.MonitoringInfo = monitoringInfo;

			return jobInfo;
		}
	}
}
