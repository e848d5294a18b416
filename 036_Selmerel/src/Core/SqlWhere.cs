/*
 * Builds a WHERE condition by folding each added condition into one expression tree, joined with
 * AND unless the caller picks another operator; typed, column-pair and raw-text overloads all end
 * in AddExpression.
 */
namespace Selmerel.Core;

/// <summary>
/// Represents where clause.
/// </summary>
[Serializable]
public class SqlWhere : SqlDynamicParamBase
{
	private const string where = "where ";

	public SqlExpression Expression;

	public void AddExpression(SqlExpression expression, SqlBinaryOperatorType oper = SqlBinaryOperatorType.And)
	{
		if (expression == null)
			throw new ArgumentNullException(nameof(expression));

		// The old tree becomes the left side: adding A, then B, then C with Or gives ((A AND B) OR
		// C).
		Expression = Expression != null
			? new SqlBinaryOperator() { Left = Expression, Operator = oper, Right = expression }
			: expression;
	}

	public void AddBinaryExpression(string columnName, object right, SqlBinaryOperatorType oper = SqlBinaryOperatorType.Equal, string leftColumnAlias = "")
	{
		var rightExpression = right as SqlExpression ?? new SqlConstant(right, DataType.Unknown);
		// Equal becomes Is only when right is an SqlNull node; a plain C# null is wrapped in a
		// constant instead and keeps Equal.
		var actualOperator = oper == SqlBinaryOperatorType.Equal && right is SqlNull ? SqlBinaryOperatorType.Is : oper;
		var leftColumn = string.IsNullOrEmpty(leftColumnAlias)
			? new SqlColumn(columnName)
			: new SqlColumn(columnName, leftColumnAlias);
		AddBinaryExpression(leftColumn, rightExpression, actualOperator);
	}

	public void AddBinaryExpression(string leftAlias, string leftColumn, string rightAlias, string rightColumn, SqlBinaryOperatorType oper = SqlBinaryOperatorType.Equal)
	{
		AddExpression(new SqlBinaryOperator(new SqlColumn(leftColumn, leftAlias), new SqlColumn(rightColumn, rightAlias), oper));
	}

	public void AddBinaryExpression(SqlExpression left, object right, SqlBinaryOperatorType oper = SqlBinaryOperatorType.Equal)
	{
		var rightExpression = right as SqlExpression ?? new SqlConstant(right, DataType.Unknown);
		AddBinaryExpression(left, rightExpression, oper);
	}

	public void AddBinaryExpression(SqlExpression left, SqlExpression right, SqlBinaryOperatorType oper = SqlBinaryOperatorType.Equal)
	{
		AddExpression(new SqlBinaryOperator() { Left = left, Operator = oper, Right = right });
	}

	public void AddSnippet(string snippet, SqlBinaryOperatorType oper = SqlBinaryOperatorType.And)
	{
		if (string.IsNullOrWhiteSpace(snippet))
			return;

		// Drops a leading "where " in any case, so "WHERE a = 1" is added as "a = 1"; blank
		// snippets are skipped above without error.
		if (snippet.Length > 6 && snippet.Substring(0, 6).ToLower() == where)
			snippet = snippet.Substring(6);

		AddExpression(new SqlSnippetExpression() { Text = snippet }, oper);
	}

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Where(this);
	}
}
