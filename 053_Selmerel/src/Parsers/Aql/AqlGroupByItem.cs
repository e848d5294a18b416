/*
 * A GROUP BY entry. Its expression goes to the expression visitor first, then the item goes to
 * GroupByItem.
 */
using System;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

[Serializable]
public class AqlGroupByItem : AqlBase
{
	public AeExpression Expression;

	public override void Accept(AqlVisitorBase visitor)
	{
		Expression?.Accept(visitor.ExpressionVisitor);
		visitor.GroupByItem(this);
	}
}
