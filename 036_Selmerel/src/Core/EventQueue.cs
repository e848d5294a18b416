/*
 * Records a queue entry for an event listener, with a callback URL and a creation timestamp; its
 * id is flagged as not-null, primary key and system-generated.
 */
using System;

namespace Selmerel.Core
{
	[Serializable]
	[PersistableTable(TableName = "EventQueue")]
	public class EventQueue
	{
		[PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull
										 | PersistableColumnFlags.PrimaryKey
										 | PersistableColumnFlags.SystemGenerated)]
		public long Id { get; set; }		

		[PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
		public long EventListenerId { get; set; }

		[PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
		public DateTime CreateDtTm { get; set; }

		public string CallbackUrl { get; set; }
	}
}
