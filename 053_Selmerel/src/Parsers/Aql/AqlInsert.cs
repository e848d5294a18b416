/*
 * Insert statement node: target object, fields, values, an optional source query, file path and
 * delimiter. Accept visits the expressions, then the nested query, and calls Insert last.
 */
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

public class AqlInsert : AqlDml
{
	public AeExpression Delimiter;
	public AeExpression FilePath;
	public AeExprList InsertFields = new AeExprList();
	
	public string ObjectName;
	public AqlQuery Query;
	public AeExprList Values = new AeExprList();

	public override void Accept(AqlVisitorBase visitor)
	{
		FilePath?.Accept(visitor.ExpressionVisitor);
		Delimiter?.Accept(visitor.ExpressionVisitor);
		InsertFields.ForEach(item => item.Accept(visitor.ExpressionVisitor));
		Values.ForEach(item => item.Accept(visitor.ExpressionVisitor));
		Query?.Accept(visitor);
		
		visitor.Insert(this);
	}
}
