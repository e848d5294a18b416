using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
	/// <summary>
	/// Merge-compares the sorted source records with the destination records of the same keys and
	/// reports each source record with the write action the sync gives it: Insert when the key is
	/// only in the source, Update when it is in both and a layout value differs, SkipIdentical when
	/// every layout value is the same. Keys only in the destination are left alone.
	/// </summary>
	internal class SyncDiffProcessor : DiffProcessorBase
	{
		private readonly DbLayout Layout;

		public SyncDiffProcessor(DbLayout layout, IReader sourceReader, IReader destinationReader, List<int> keyIndexes, bool isCaseSensitive)
			: base(sourceReader, destinationReader, keyIndexes, isCaseSensitive)
		{
			Layout = layout;
		}

		public event EventHandler<SyncEventArgs> SyncCompleted;

		protected override void ProcessFoundOnlyInPrimary(DiffProcessorTask task)
		{
			task.PrimaryRecord.WriteStrategyAction = WriteStrategyAction.Insert;
			SyncCompleted?.Invoke(this, new SyncEventArgs(task.PrimaryRecord, task.PrimaryRecord, null));
		}

		protected override void ProcessFoundInBoth(DiffProcessorTask task)
		{
			task.PrimaryRecord.WriteStrategyAction = AreValuesEqual(task.PrimaryRecord, task.SecondaryRecord)
				? WriteStrategyAction.SkipIdentical
				: WriteStrategyAction.Update;
			SyncCompleted?.Invoke(this, new SyncEventArgs(task.PrimaryRecord, task.PrimaryRecord, task.SecondaryRecord));
		}

		/// <summary>
		/// Compares the values at the index of every layout field; both records share the layout's
		/// field order.
		/// </summary>
		private bool AreValuesEqual(RecordObject source, RecordObject destination)
		{
			return Layout.Fields.Cast<DbLayoutField>()
				.All(field => Equals(source.GetValue(field.Index), destination.GetValue(field.Index)));
		}
	}
}
