/*
 * Builds SQL instead of text: the BuildExpression override, run during the base constructor's
 * visit, turns each field's queued values into one parenthesized snippet in Expressions. Each
 * predicate is joined to the next with Or when the next entry's operator equals its own, and with
 * And otherwise; e.g., eq, eq, gt gives "p1 Or p2 And p3".
 */
using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class QueryStringFilterSqlBuilder : QueryStringFilterExpressionParser
{
    /// <summary>
    /// Initialized before the base constructor runs, so the override can add to it during the
    /// visit.
    /// </summary>
    public SqlExpressionList Expressions { get; } = [];

    public QueryStringFilterSqlBuilder(ExpressionBuilderConfiguration config) : base(config) { }

    protected override void BuildExpression()
    {
        var sb = new StringBuilder();

        while (ExpressionsQueue.Count != 0)
        {
            var curr = ExpressionsQueue.Dequeue();

            string nextOp = string.Empty;
            if (ExpressionsQueue.TryPeek(out var next))
            {
                nextOp = next?.Operator;
            }

            var sqlLogicalOp = GetSqlOperator(nextOp, curr.Operator);

            var predicate = new SqlBinaryOperator
            {
                Left = new SqlSnippetExpression(curr.Name),
                Right = new SqlConstant(curr.Value, curr.DataType),
                Operator = curr.GetSqlBinaryOperatorType()
            };

            var generatedSql = DbInfo.GenerateSql(predicate);

            sb.Append(generatedSql);
            if (ExpressionsQueue.Count != 0) sb.Append($" {sqlLogicalOp} ");
        }

        Expressions.Add(new SqlParantheses(new SqlSnippetExpression(sb.ToString())));
    }

    private SqlBinaryOperatorType GetSqlOperator(string currentOperator, string prevOperator)
        => currentOperator == prevOperator ? SqlBinaryOperatorType.Or : SqlBinaryOperatorType.And;
}
