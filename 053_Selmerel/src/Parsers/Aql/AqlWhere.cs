/*
 * WHERE clause with an optional, replaceable condition. The condition is visited before Where is
 * called.
 */
using System;
using System.Diagnostics;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

[DebuggerDisplay("{GetType().Name} {Condition?.Expression}")]
[Serializable]
public class AqlWhere : AqlBase
{
	public AeExpression Condition;

	public override void Accept(AqlVisitorBase visitor)
	{
		Condition?.Accept(visitor.ExpressionVisitor);
		visitor.Where(this);
	}
}
