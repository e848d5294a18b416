namespace Selmerel.Parsers.Atl;

/// <summary>
/// Identifies the union return type
/// </summary>
public enum UnionReturnType
{
	/// <summary>
	/// Only matching rows.
	/// </summary>
	Matching,

	/// <summary>
	/// All rows.
	/// </summary>
	All,

	/// <summary>
	///  Remaining rows.
	/// </summary>
	Remaining
}
