/*
 * Flags each record whose key field values repeat a key this checker instance has already seen.
 * The key set is created only when the layout's writer options ask for duplicate checks and the
 * layout has key fields. CheckDuplicate repeats that test, so it returns before it would use the
 * key set when the key set was never created. A duplicate, or a failure during the check, becomes
 * an error message on the record instead of an exception.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;


namespace Selmerel.Transfer
{
	internal class DuplicateChecker
	{
		private readonly MultiKeyHash _KeyHash;
		private readonly List<int> _KeyIndexes;
		private readonly object _Locker = new object();

		public DuplicateChecker(BaseLayout layout)
		{
			Layout = layout;
			if (Layout.WriterOptions.CheckDuplicateKeyValues && Layout.KeyFieldIndexes.Count > 0)
			{
				_KeyHash = new MultiKeyHash(Layout.KeyFieldIndexes.Count, MultipleRecordsFoundOption.ReportError);
				_KeyIndexes = new List<int>();
				_KeyIndexes.AddRange(Layout.KeyFieldIndexes);
			}
		}

		public BaseLayout Layout { get; }

		public void CheckDuplicate(RecordObject record)
		{
			if (!Layout.WriterOptions.CheckDuplicateKeyValues || Layout.KeyFieldIndexes.Count == 0)
				return;

			try
			{
				var dupFound = DoesKeyExist(record);

				if (dupFound)
				{
					var item = new LogMessageInfo(-1, string.Empty, Messages.DuplicatePrimaryKeyFound_ThisKeyWasAlreadyFoundInAPriorRecord.Text, ProcessingStep.DestinationValidaton)
					{
						MessageType = LogMessageType.Error,
					};
					record.Messages.Add(item);
				}
			}
			catch (CPException e)
			{

				var message = string.Format(Messages.ErrorWhileCheckingForDuplicateKey_P0.Text, e.Message);
				var item = new LogMessageInfo(-1, string.Empty, message, ProcessingStep.Writing)
				{
					ErrorInfo = new ErrorInfo(e) { Message = message },
					MessageType = LogMessageType.Error
				};
				record.Messages.Add(item);
			}
		}

		/// <summary>
		/// The lock makes each TryAdd run alone. A single key field is stored as its raw value, and
		/// several key fields as an object array in key-field order. The first record with a key is
		/// added, and any later record with that key is reported.
		/// </summary>
		private bool DoesKeyExist(RecordObject record)
		{
			var dupFound = false;
			
			lock (_Locker)
			{
				if (_KeyIndexes.Count == 1)
				{
					var key = record[_KeyIndexes[0]];
					dupFound = !_KeyHash.TryAdd(key);
				}
				else
				{
					var key = new object[_KeyIndexes.Count];

					for (int i = 0; i < _KeyIndexes.Count; i++)
					{
						key[i] = record[_KeyIndexes[i]];
					}

					dupFound = !_KeyHash.TryAdd(key);
				}
			}

			return dupFound;
		}
	}
}
