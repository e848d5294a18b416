namespace Selmerel.Parser;

/// <summary>
/// Defines the AQL context type.
/// </summary>
public enum AqlContextType
{
	/// <summary>
	/// Refers to a location where AQL/Expression is used.
	/// </summary>
	None,

	/// <summary>
	/// Refers to the start of any AQL expression
	/// </summary>
	Start,

	/// <summary>
	/// Refers to the SELECT clause of an AQL expression.
	/// </summary>
	Select,

	/// <summary>
	/// Refers to an item of the SELECT clause of an AQL expression.
	/// </summary>
	SelectItem,

	/// <summary>
	/// Refers to an alias item of the SELECT clause of an AQL expression.
	/// </summary>
	SelectItemAlias,

	/// <summary>
	/// Refers to the FROM clause of an AQL expression.
	/// </summary>
	From,

	/// <summary>
	/// Refers to an alias item of the FROM clause of an AQL expression.
	/// </summary>
	FromAlias,

	/// <summary>
	/// Refers to a table item of the FROM clause of an AQL expression.
	/// </summary>
	FromTable,

	/// <summary>
	/// Refers to the WHERE clause of an AQL expression.
	/// </summary>
	Where,

	/// <summary>
	/// Refers to a condition item of the WHERE clause of an AQL statement.
	/// </summary>
	WhereCondition,

	/// <summary>
	/// Refers to the ORDER BY clause of an AQL expression.
	/// </summary>
	OrderBy,

	/// <summary>
	/// Refers to an item of the ORDER BY clause of an AQL expression.
	/// </summary>
	OrderByItem,

	/// <summary>
	/// Refers to the GROUP BY clause of an AQL expression.
	/// </summary>
	GroupBy,

	/// <summary>
	/// Refers to an item of the GROUP BY clause of an AQL expression.
	/// </summary>
	GroupByItem,

	/// <summary>
	/// Refers to the TOP clause of an AQL expression.
	/// </summary>
	Top,

	/// <summary>
	/// Refers to the SKIP clause of an AQL expression.
	/// </summary>
	Skip
}
