/*
 * A select-list entry that wraps one expression. The expression visitor sees the expression before
 * SelectItem is called.
 */
using System;
using System.Diagnostics;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

[Serializable]
[DebuggerDisplay("{GetType().Name} {Expression?.Expression}")]
public class AqlSelectItem : AqlSelectItemBase
{
	public AeExpression Expression;

	public override void Accept(AqlVisitorBase visitor)
	{
		Expression?.Accept(visitor.ExpressionVisitor);
		visitor.SelectItem(this);
	}
}
