/*
 * Defines a schedule event item that defaults to a run-once schedule and exposes a single
 * CurrentTime date field. At run time it is served by ScheduleEventProcessor, which polls at the
 * item's interval.
 */
using System;

using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("Schedule")]
	public partial class DataflowItemDataEventSchedule : DataflowItemDataEventBase
	{
		public DataflowItemDataEventSchedule()
		{
			Layout = new RecordLayout();
			Schedule = new RunOnceSchedule();

			AddField("CurrentTime", DataType.Date);
		}

		public Schedule Schedule { get; set; }

		public bool DeleteAnyPriorEvents { get; set; }

		protected override IProcessor CreateEventListener(DataflowRuntimeContext context)
		{
			return new ScheduleEventProcessor(this)
			{
				Context = context,
			};
		}
	}
}
