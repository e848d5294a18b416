using System.Linq;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Log;

/// <summary>
/// Builds the log entries that TransferLogWriter writes: one per transferred task or per
/// detailed record.
/// </summary>
internal static class LogItemCreator
{
	/// <summary>
	/// An entry for one detailed record, logged as the destination record at its record index.
	/// </summary>
	public static TransferLogItem CreateTransferLogItem(RecordObject record)
	{
		var item = new TransferLogItem { RecordIndex = record.RecordIndex };
		item.DestinationRecords.Add(new LogItemRecord(record));

		return item;
	}

	/// <summary>
	/// An entry for one task, holding its destination records; the entry takes the record index
	/// of the first of them.
	/// </summary>
	public static TransferLogItem CreateTransferLogItem(TransferTask task, LogLevelType logLevel)
	{
		var item = new TransferLogItem(null, null, task, logLevel);
		item.RecordIndex = task.Destination.FirstOrDefault()?.RecordIndex ?? 0;

		return item;
	}
}
