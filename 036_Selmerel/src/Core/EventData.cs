/*
 * Stores one byte-array payload for an event, keyed by event id and queue name, with an id flagged
 * as not-null, primary key and system-generated, and a creation timestamp.
 */
using System;


namespace Selmerel.Core
{
	[Serializable]
	[PersistableTable(TableName = "EventData")]
	public class EventData
	{
		[PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull
										 | PersistableColumnFlags.PrimaryKey 
										 | PersistableColumnFlags.SystemGenerated) ]
		public long Id { get; set; }

		[PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
		public long EventId { get; set; }

		[PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
		public DateTime CreateDtTm { get; set; }

		public byte[] Value { get; set; }

		public string QueueName { get; set; }
	}
}
