using System;
using System.Collections;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
	[Serializable]
	public class RecordList : List<RecordObject>
	{
		#region FluentFilters

		/// <summary>
		/// Relies on GetRecords' cast, so a non-Record entry throws instead of being filtered.
		/// </summary>
		public IEnumerable<Record> RecordsWithoutErrors =>
			GetRecords(record => record != null && !record.HasErrors);

		#endregion

		#region Private Members

		private bool? _HasErrors;
		private bool? _HasWarnings;
		#endregion

		#region Public Properties

		/// <summary>
		/// Represents whether the given RecordList has any records with errors.
		/// </summary>
		public bool HasErrors
		{
			get
			{
				// Only a true result is cached; false is re-evaluated on each read, so records
				// added later are still noticed.
				if (_HasErrors != null && _HasErrors == true)
				{
					return _HasErrors.Value;
				}

				for (int i = 0; i < Count; i++)
				{
					if (this[i].HasErrors)
					{
						_HasErrors = true;
						return true;
					}
				}

				_HasErrors = false;
				return false;
			}
		}

		/// <summary>
		/// Represents whether the given RecordList has any records with warnings.
		/// </summary>
		public bool HasWarnings
		{
			get
			{
				// As with HasErrors, only true is cached and false is checked again on each call.
				if (_HasWarnings != null && _HasWarnings == true)
				{
					return _HasWarnings.Value;
				}

				for (int i = 0; i < Count; i++)
				{
					if (this[i].HasWarnings)
					{
						_HasWarnings = true;
						return true;
					}
				}

				_HasWarnings = false;
				return false;
			}
		}

		/// <summary>
		/// Fluent filter to get all records for which <see cref="Record.CanProcess"/> is true.
		/// </summary>
		public IEnumerable<Record> CanProcessRecords => GetRecords(record => record != null && record.CanProcess);

		#endregion

		#region Private Generic Implementation

		internal delegate bool RecordFilter(Record record);

		internal IEnumerable<Record> GetRecords(RecordFilter filter)
		{
			// The foreach casts each element to Record, throwing InvalidCastException for other
			// RecordObject types; null entries pass to the filter.
			foreach (Record record in this)
			{
				if (filter(record))
				{
					yield return record;
				}
			}
		}
		#endregion
	}
}
