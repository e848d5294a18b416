using System;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Values are powers of two so several entity kinds can be combined, e.g. Fact | Dimension = 6.
	/// </summary>
	[Flags]
	public enum DataModelEntityType
	{
		/// <summary>
		/// The unknown
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// The general
		/// </summary>
		General = 1,

		/// <summary>
		/// The fact
		/// </summary>
		Fact = 2,

		/// <summary>
		/// The dimension
		/// </summary>
		Dimension = 4,

		/// <summary>
		/// The snowflake
		/// </summary>
		Snowflake = 8,

		/// <summary>
		/// The aggregate
		/// </summary>
		Aggregate = 16,

		/// <summary>
		/// The transaction
		/// </summary>
		Transaction = 32,

		/// <summary>
		/// The master
		/// </summary>
		Master = 64,
        
		/// <summary>
		/// All the flags
		/// </summary>
		All = 255
	}

	/// <summary>
	/// Kind of dimension: general, or one keyed on date or time.
	/// </summary>
	public enum DimensionType
	{
		General,
		Date,
		Time
	}

	/// <summary>
	/// Has no members yet; instances carry no data.
	/// </summary>
	public class FactTableInfo
	{

	}
}
