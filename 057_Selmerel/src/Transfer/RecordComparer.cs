/*
 * Orders and keys data objects by a fixed list of key fields, read either by field index or by
 * object path. Left-side values come from the first key set and right-side values from the second,
 * so two record types can be matched pair by pair. Compare walks the keys in order, lets the first
 * non-zero result decide, and flips its sign for descending keys. BuildIndexKey1 and
 * BuildIndexKey2 put the same per-side values into an ObjectKey.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Compares data objects by their key fields
	/// </summary>
	public class RecordComparer : ComparerBase, IComparer<IDataObject>
	{
        /// <summary>
        /// -1 reads index-mode fields from the record itself; any other value reads them from the
        /// referenced object at that index. Path mode ignores it.
        /// </summary>
        public int ReferencedIndex { get; set; } = -1;

        /// <summary>
        /// When set, path mode is used, and Count takes its length.
        /// </summary>
        public ObjectPath[] KeyPaths1;

        public ObjectPath[] KeyPaths2;

		public RecordComparer(int[] keyFieldIndexes1, int[] keyFieldIndexes2, bool isCaseSensitive = true, bool[] isDescending = null) : 
			base(isCaseSensitive, isDescending)
		{
			// Debug.Assert stops only debug builds, so the checks below still throw in release
			// builds.
			Debug.Assert(keyFieldIndexes1.Length > 0 && keyFieldIndexes2.Length > 0);
			
			if (keyFieldIndexes1.Length == 0 || keyFieldIndexes2.Length == 0)
				throw new ArgumentException(Messages.OneOrMoreKeyFieldIndexesAreRequired.Text);

            // Compare reads key i from both sides, so the two lists must pair up one to one.
            if (keyFieldIndexes1.Length != keyFieldIndexes2.Length)
				throw new ArgumentException(Messages.KeyFieldCountsMustBeSameForLeftAndRightKeys.Text);

			KeyFieldIndexes1.AddRange(keyFieldIndexes1);
			KeyFieldIndexes2.AddRange(keyFieldIndexes2);
		}

		public RecordComparer(ObjectPath[] paths1, ObjectPath[] paths2, bool isCaseSensitive = true, bool[] isDescending = null) : 
			base(isCaseSensitive, isDescending)
		{
			Debug.Assert(paths1.Length > 0 && paths2.Length > 0);
			
			if (paths1.Length == 0 || paths2.Length == 0)
				throw new ArgumentException(Messages.OneOrMoreKeyFieldPathsAreRequired.Text);

            if (paths1.Length != paths2.Length)
				throw new ArgumentException(Messages.KeyFieldCountsMustBeSameForLeftAndRightKeys.Text);

			KeyPaths1 = paths1;
			KeyPaths2 = paths2;
		}

        /// <summary>
        /// Path mode wins when KeyPaths1 is set; otherwise the left index list sets the key count.
        /// </summary>
        public override int Count => KeyPaths1?.Length ?? KeyFieldIndexes1.Count;
        public List<int> KeyFieldIndexes1 = new List<int>();
        public List<int> KeyFieldIndexes2 = new List<int>();

		public int Compare(IDataObject xr, IDataObject yr)
		{
			// Nulls sort before any record, and two nulls are equal.
			if (xr == null && yr == null)
				return 0;
			else if (xr == null)
				return -1;
			else if (yr == null)
				return 1;

			// With keys (A, B), B is compared only when the A values are equal. A result of 1 on a
			// descending key is returned as -1.
			for (int i = 0; i < Count; i++)
			{
				var r1Value = GetValue1(xr, i);
				var r2Value = GetValue2(yr, i);

				int result = CompareValues(r1Value, r2Value);

				if (result != 0)
				{
					// sort descending
					if (IsDescending[i])
						return 0 - result;
					else
						return result;
				}
			}

			return 0;
		}

		/// <summary>
		/// Resolves key metadata the same way GetValue1 resolves values, so the metadata always
		/// describes the left side.
		/// </summary>
		protected override IMetaElement GetKeyMetaElement(IMetaObject meta, int keyIndex)
		{
			if (KeyPaths1 == null)
			{
                var master = ReferencedIndex < 0 ? meta : meta.GetReferencedAt(ReferencedIndex);
				return master.GetElementAt(KeyFieldIndexes1[keyIndex]);
			}
			else
				return KeyPaths1[keyIndex].MetaElement;
		}

		internal ObjectKey BuildIndexKey1(IDataObject record)
		{
			return BuildIndexKey(record, true);
		}

		internal ObjectKey BuildIndexKey2(IDataObject record)
		{
			return BuildIndexKey(record, false);
		}

		/// <summary>
		/// Values are stored in key order, so a left record and a right record that match give keys
		/// with equal KeyValues.
		/// </summary>
		private ObjectKey BuildIndexKey(IDataObject record, bool isLeft)
		{
			var key = new ObjectKey(Count);

			for (int i = 0; i < Count; i++)
				key.KeyValues[i] = isLeft ? GetValue1(record, i) : GetValue2(record, i);

			return key;
		}

		/// <summary>
		/// Left-side value of key keyIndex, read from the record or from its referenced object, or
		/// through the path.
		/// </summary>
		private object GetValue1(IDataObject record, int keyIndex)
		{
			if (KeyPaths1 == null)
			{
				var master = ReferencedIndex < 0 ? record : record.GetReferenced(ReferencedIndex);
                return master.GetValue(KeyFieldIndexes1[keyIndex]);
			}
			else
				return KeyPaths1[keyIndex].GetValue(record);
		}

		private object GetValue2(IDataObject record, int keyIndex)
		{
			if (KeyPaths2 == null)
			{
				var master = ReferencedIndex < 0 ? record : record.GetReferenced(ReferencedIndex);
                return master.GetValue(KeyFieldIndexes2[keyIndex]);
			}
			else
				return KeyPaths2[keyIndex].GetValue(record);
		}
	}
}
