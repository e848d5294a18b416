namespace Selmerel.Parser;

/// <summary>
/// Defines the token types in an ATL expression.
/// </summary>
public enum AtlSourceType
{
	/// <summary>
	/// Identifies the Table source type.
	/// </summary>
	Table,

	/// <summary>
	/// Identifies the File source type.
	/// </summary>
	File,

	/// <summary>
	/// Identifies the Aql source type.
	/// </summary>
	Aql,

	/// <summary>
	/// Identifies the Sql source type.
	/// </summary>
	Sql,

	/// <summary>
	/// Identifies the Shared source type.
	/// </summary>
	SharedSource,

	/// <summary>
	/// Identifies the Dataset source type.
	/// </summary>
	Dataset
}
