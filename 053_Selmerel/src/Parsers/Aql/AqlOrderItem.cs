/*
 * One ORDER BY entry with a descending flag. Its expression is visited before OrderItem is called.
 */
using System;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

[Serializable]
public class AqlOrderItem : AqlBase
{
	public AeExpression Expression;
	public bool IsDescending;

	public override void Accept(AqlVisitorBase visitor)
	{
		Expression?.Accept(visitor.ExpressionVisitor);
		visitor.OrderItem(this);
	}
}
