namespace Selmerel.Parsers.Aql;

/// <summary>
/// Defines the type of query location at which a token lies.
/// </summary>
public enum QueryLocationType
{
	/// <summary>
	/// Not a query location, or unknown type.
	/// </summary>
	None,

	/// <summary>
	/// Select list of a query.
	/// </summary>
	Select,

	/// <summary>
	/// From clause of a query.
	/// </summary>
	From,

	/// <summary>
	/// Where clause of a query.
	/// </summary>
	Where,

	/// <summary>
	/// Order by clause of a query.
	/// </summary>
	OrderBy,

	/// <summary>
	/// Group by clause of a query.
	/// </summary>
	GroupBy
}
