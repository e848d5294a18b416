using System;
using System.Collections;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Caters to all the name-value data which does not fit in the <see cref="Record"/> or any of its derivatives.
	/// Used for name-value inputs like arguments and user tags which are infrastructure dependent and is not fit of the
	/// main layout of the <see cref="RecordObject"/>. Please use with discretion.
	/// </summary>
	[Serializable]
	internal class RecordAttributes
	{
		// make it serializable for fault tolerancy and channel transfer
		[NonSerialized]
		internal string RecordText = string.Empty;

		private ArrayList _RecordValues;

		internal ArrayList RecordValues
		{
			get { return _RecordValues ?? (_RecordValues = new ArrayList()); }
		}

		// flags
		internal bool IsEveryFieldNull;
		/// <summary>
		/// Set once IsEveryFieldNull holds a computed value; until then that field is not
		/// meaningful.
		/// </summary>
		internal bool IsNullCalculated;

		public string ExcelSheet
		{
			get; set;
		}
	}
}
