using System;

namespace Selmerel.Core
{
	/// <summary>
	/// Describes the database table types
	/// </summary>
	[Flags]
    public enum TableObjectTypes
    {
		/// <summary>
		/// 0
		/// </summary>
		None = 0,

		/// <summary>
		/// 1
		/// </summary>
		Table = 1,

		/// <summary>
		/// 2
		/// </summary>
		View = 2,

		/// <summary>
		/// 4
		/// </summary>
		SystemTable = 4,

		/// <summary>
		/// 8
		/// </summary>
		SystemView = 8,

		/// <summary>
		/// 16
		/// </summary>
		StagingTable = 16,

		/// <summary>
		/// A table as SAP HANA lists it among its own table objects.
		/// </summary>
		HANATableType = 32,

		/// <summary>
		/// Every table type above.
		/// </summary>
		All = Table | View | SystemTable | SystemView | StagingTable | HANATableType,
		CommonTableExpression = 64,
		TempTable = 128,
		Query = 512,
    }
}
