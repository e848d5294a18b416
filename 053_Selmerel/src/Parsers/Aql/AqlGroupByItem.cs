using System;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

[Serializable]
public class AqlGroupByItem : AqlBase
{
	public AeExpression Expression;

	public override void Accept(AqlVisitorBase visitor)
	{
		// Never called by AqlGroupBy, which passes the expression visitor to its items instead.
		Expression?.Accept(visitor.ExpressionVisitor);
		visitor.GroupByItem(this);
	}
}
