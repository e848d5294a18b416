/*
 * Compares records from a primary reader with an optional secondary reader by key columns and
 * sorts each into one of three outcomes: only in primary, only in secondary, or in both. OnStart
 * pulls primary records one at a time. For each one, ProcessSecondary peeks at the secondary
 * reader and moves it forward until the keys meet or pass each other, so records are paired
 * correctly only when both readers return them in ascending key order. Once the primary ends, the
 * rest of the secondary is drained as secondary-only. Outcomes go to overridable hooks, and faulty
 * records go to the RecordWithError event.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Server
{
	/// <summary>
	/// Event data for RecordWithError, wrapping the task that describes the record that failed to
	/// read or carries errors.
	/// </summary>
	internal class DiffProcessorEventArgs : EventArgs
	{
		public DiffProcessorEventArgs(DiffProcessorTask task)
		{
			Task = task;
		}

		public DiffProcessorTask Task;
	}

   
	class DiffProcessorBase : Processor
	{
		public DiffProcessorBase(IReader primaryReader, IReader secondaryReader, List<int> keyIndexes, bool isCaseSensitive)
		{

			_PrimaryReader = primaryReader;
			_SecondaryReader = secondaryReader;
			_KeyIndexes = keyIndexes;
			IsCaseSensitive = isCaseSensitive;
		}

		protected IReader _PrimaryReader;
		protected IReader _SecondaryReader;

		readonly List<int> _KeyIndexes;
		/// <summary>
		/// Set by OnTerminate and checked at the top of each loop, so a running comparison stops at
		/// the next record boundary.
		/// </summary>
		bool _Terminating;
		readonly bool IsCaseSensitive;
		/// <summary>
		/// Set once the secondary reader returns null. After that, no more peeks are made and every
		/// remaining primary record is reported as primary-only.
		/// </summary>
		bool _IsSecondaryEOF;

		protected override void OnTerminate()
		{
			_Terminating = true;
			base.OnTerminate();

		}

		protected override void OnStart()
		{
			// One comparer, built over the configured key column indexes, orders primary against
			// secondary records for the whole run.
			var comparer = KeyComparer.Create(_KeyIndexes.ToArray(), true, null);
			comparer.IsCaseSensitive = IsCaseSensitive;
			RecordObject rec = null;

			try
			{
				while (true)
				{
					if (_Terminating)
						break;

					try
					{
						rec = _PrimaryReader.Process();
					}
					catch (TransferRecordException ex)
					{
						// A read failure on the primary is reported with the record the exception
						// carries, and the loop moves on without comparing it against the
						// secondary.
						RaiseRecordWithErrorEvent(new DiffProcessorTask(ex.RecordObject, null, ReconcileResult.OnlyInPrimary));
						continue;
					}
					// A null record marks the end of the primary.
					if (rec == null)
						break;

					if (rec.HasErrors)
					{
						RaiseRecordWithErrorEvent(new DiffProcessorTask(rec, null, ReconcileResult.OnlyInPrimary));
						continue;
					}

					// With no secondary reader, every valid primary record is primary-only.
					if (_SecondaryReader != null)
					{
						ProcessSecondary(rec, _SecondaryReader, comparer);
					}
					else
					{
						InPrimary(rec);
					}
				}
				// Runs after the primary ends or after termination; in the second case the drain
				// stops at once.
				if (_SecondaryReader != null)
				{
					ProcessRemainingSecondary(_SecondaryReader);
				}
			}
			catch (Exception e)
			{
				// Any other exception ends the whole comparison and is reported through the
				// processor's unhandled-exception path.
				RaiseUnhandledException(e);
			}
		}

		/// <summary>
		/// Places one primary record against the secondary. Example with primary keys 1,3 and
		/// secondary keys 2,3: primary 1 against peeked 2 gives primary-only; primary 3 against 2
		/// reports 2 as secondary-only and peeks 3; 3 against 3 gives in-both. The secondary is
		/// then empty for the drain.
		/// </summary>
		void ProcessSecondary(RecordObject primaryRecord, IReader secondary, KeyComparer comparer)
		{
			if (_IsSecondaryEOF)
			{
				InPrimary(primaryRecord);
				return;
			}

			RecordObject secondaryRecord = null;
			do
			{
				if (_Terminating)
					break;

				try
				{
					// Peeking leaves the record in the reader, so a secondary record with a larger
					// key stays available for later primary records. Process is called only when
					// the record is consumed.
					secondaryRecord = secondary.PeekNextRecord();

				}
				catch (TransferRecordException ex)
				{
					RaiseRecordWithErrorEvent(new DiffProcessorTask(null, ex.RecordObject, ReconcileResult.OnlyInSecondary));
					continue;
				}
				if (secondaryRecord == null)
				{
					_IsSecondaryEOF = true;
					InPrimary(primaryRecord);
					return;
				}
				// Error records are reported, then consumed with Process so the next peek moves
				// on.
				if (secondaryRecord.HasErrors)
				{
					RaiseRecordWithErrorEvent(new DiffProcessorTask(null, secondaryRecord, ReconcileResult.OnlyInSecondary));
					secondary.Process();
					continue;
				}

				int comparison = comparer.Compare(primaryRecord, secondaryRecord);

				// The primary key is smaller, so in sorted order no match can follow. The primary
				// record is primary-only and the secondary record stays unconsumed.
				if (comparison < 0)
				{
					InPrimary(primaryRecord);
					return;
				}

				if (comparison == 0)
				{
					// Equal keys consume the secondary record. A later primary with the same key
					// would therefore meet the next secondary record.
					InBoth(primaryRecord, secondary.Process());
					return;
				}

				if (comparison > 0)
				{
					// The secondary key is smaller and has no primary partner. It is consumed as
					// secondary-only, and the same primary is compared with the next secondary
					// record.
					InSecondary(secondary.Process());
				}
			} while (true);
		}

		/// <summary>
		/// Drains the secondary after the primary is exhausted, reporting valid records as
		/// secondary-only and faulty ones through RecordWithError. Does nothing if the end was
		/// already seen.
		/// </summary>
		void ProcessRemainingSecondary(IReader secondary)
		{
			if (_IsSecondaryEOF)
				return;
			RecordObject rec = null;

			do
			{
				if (_Terminating)
					break;
				try
				{
					rec = secondary.Process();

					if (rec == null)
					{
						_IsSecondaryEOF = true;
						break;
					}

					if (rec.HasErrors)
					{
						RaiseRecordWithErrorEvent(new DiffProcessorTask(null, rec, ReconcileResult.OnlyInSecondary));
						continue;
					}
					InSecondary(rec);
				}
				catch (TransferRecordException ex)
				{
					RaiseRecordWithErrorEvent(new DiffProcessorTask(null, ex.RecordObject, ReconcileResult.OnlyInSecondary));
				}
			} while (true);
		}

		private void InSecondary(RecordObject secondaryRecord)
		{
			var task = CreateTask(null, secondaryRecord, ReconcileResult.OnlyInSecondary);
			ProcessFoundOnlyInSecondary(task);
		}

		private void InPrimary(RecordObject primaryRecord)
		{
			var task = CreateTask(primaryRecord, null, ReconcileResult.OnlyInPrimary);
			ProcessFoundOnlyInPrimary(task);
		}

		private void InBoth(RecordObject primaryRecord, RecordObject secondaryRecord)
		{
			var task = CreateTask(primaryRecord, secondaryRecord, ReconcileResult.InBoth);
			ProcessFoundInBoth(task);
		}

		void RaiseRecordWithErrorEvent(DiffProcessorTask task)
		{
			RecordWithError?.Invoke(this, new DiffProcessorEventArgs(task));
		}


		public event EventHandler<DiffProcessorEventArgs> RecordWithError;




		/// <summary>
		/// The base versions of these three outcome hooks do nothing, so results are dropped unless
		/// a subclass overrides them.
		/// </summary>
		protected virtual void ProcessFoundOnlyInSecondary(DiffProcessorTask task)
		{
		}

		protected virtual void ProcessFoundOnlyInPrimary(DiffProcessorTask task)
		{
		}

		protected virtual void ProcessFoundInBoth(DiffProcessorTask task)
		{
		}

		/// <summary>
		/// Builds the tasks handed to the three hooks, and a subclass can return a derived task
		/// here. Error reports build DiffProcessorTask directly and bypass this method.
		/// </summary>
		protected virtual DiffProcessorTask CreateTask(RecordObject primaryRecord, RecordObject secondaryRecord, ReconcileResult recordFoundIn)
		{
			return new DiffProcessorTask(primaryRecord, secondaryRecord, recordFoundIn);
		}

	}

	class DiffProcessorTask
	{
		public DiffProcessorTask(RecordObject primaryRecord, RecordObject secondaryRecord, ReconcileResult result)
		{
			PrimaryRecord = primaryRecord;
			SecondaryRecord = secondaryRecord;
			Result = result;
		}

		/// <summary>
		/// Leaves Result at the enum's default value.
		/// </summary>
		public DiffProcessorTask(RecordObject primaryRecord, RecordObject secondaryRecord)
		{
			PrimaryRecord = primaryRecord;
			SecondaryRecord = secondaryRecord;
		}

		public RecordObject PrimaryRecord;
		public RecordObject SecondaryRecord;
		public ReconcileResult Result;

	}



}
