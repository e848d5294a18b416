namespace Selmerel.Parser;

/// <summary>
/// Represents an parser product type.
/// </summary>
public enum ParserProductType
{
	/// <summary>
	/// No product type.
	/// </summary>
	None,

	/// <summary>
	/// Expression parser product type.
	/// </summary>
	Expression,

	/// <summary>
	/// From expression parser product type.
	/// </summary>
	FromExpression,

	/// <summary>
	/// To expression product type.
	/// </summary>
	ToExpression,

	/// <summary>
	/// Select item product type
	/// </summary>
	SelectItem,

	/// <summary>
	/// From clause product type
	/// </summary>
	FromClause,

	/// <summary>
	/// Table name product type.
	/// </summary>
	TableName,

	/// <summary>
	/// By Keywords product type. 
	/// </summary>
	ByKeyword,

	/// <summary>
	/// Order by item product type.
	/// </summary>
	OrderByItem,

	/// <summary>
	/// Group by item product type.
	/// </summary>
	GroupByItem,

	/// <summary>
	/// Top count product type.
	/// </summary>
	TopCount,

	/// <summary>
	/// Select clause product type.
	/// </summary>
	SelectClause,

	/// <summary>
	/// Skip count item product type.
	/// </summary>
	SkipCount,

	/// <summary>
	/// Where clause product type.
	/// </summary>
	WhereClauseCondition
}
