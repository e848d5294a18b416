/*
 * Holds paging, sort order, listener, subscriber and date-range criteria for querying event
 * transaction records; SortOrder defaults to None and both date bounds may be null.
 */
using System;

namespace Selmerel.Core
{
	[Serializable]
	[PersistableTable(TableName = "EventTransactionLog")]
	public class RtEventInfoFilter
	{
		public int StartAt { get; set; }

		public int MaxCount { get; set; }

		public SortOrder SortOrder { get; set; } = SortOrder.None;

		public long ListenerId { get; set; }

		public long Subscriber { get; set; }

		public DateRangeType RangeType { get; set; }

		public DateTime? From { get; set; }

		public DateTime? To { get; set; }
	}
}
