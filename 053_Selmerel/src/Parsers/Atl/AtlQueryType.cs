namespace Selmerel.Parsers.Atl;

/// <summary>
/// Identifies the Atl query type
/// </summary>
public enum AtlQueryType
{
	/// <summary>
	/// Aql query type
	/// </summary>
	Aql,

	/// <summary>
	/// Sql query type
	/// </summary>
	Sql
}
