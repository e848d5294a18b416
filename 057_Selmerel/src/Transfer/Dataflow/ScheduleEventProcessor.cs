/*
 * Polling processor created for schedule event items. It is built from the item and its polling
 * interval in seconds, and keeps the item for use when polling.
 */
using System;

namespace Selmerel.Transfer.Dataflow
{
	internal class ScheduleEventProcessor : PollingEventProcessorBase
	{
		private readonly DataflowItemDataEventSchedule ScheduleEvent;


		public ScheduleEventProcessor(DataflowItemDataEventSchedule scheduleEvent)
			: base(scheduleEvent, scheduleEvent.PollingIntervalInSeconds)
		{
			ScheduleEvent = scheduleEvent;
		}


		protected override void Poll(DateTime signalTime)
		{

		}
	}
}
