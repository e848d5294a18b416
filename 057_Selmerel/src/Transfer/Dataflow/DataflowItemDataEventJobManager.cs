/*
 * Defines a job manager event item whose record layout is a fixed set of ten fields describing one
 * job run: name and id, file path, start and end times, server, status, error text and user id.
 * The constructor rebuilds the layout, replacing the one the base constructor created.
 */
using System;

using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("JobManager")]
	public partial class DataflowItemDataEventJobManager : DataflowItemDataEventBase
	{
		public DataflowItemDataEventJobManager()
		{
			BuildLayout();
		}

		public JobManagerEventTypes EventTypes { get; set; }

		private void BuildLayout()
		{
			Layout = new RecordLayout();

			AddField("JobName", DataType.String);
			AddField("JobId", DataType.Integer);
			AddField("FilePath", DataType.String);
			AddField("Started", DataType.Date);
			AddField("Ended", DataType.Date);
			AddField("Server", DataType.String);
			AddField("Status", DataType.String);
			AddField("ErrorMessage", DataType.String);
			AddField("FullErrorInfo", DataType.String);
			AddField("UserId", DataType.Integer);
		}
	}
}
