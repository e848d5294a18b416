/*
 * Represents a BETWEEN test with an optional NOT, which renders as text such as "x NOT BETWEEN 1
 * AND 5".
 */
using System;
using Selmerel.Core;

namespace Selmerel.RulesEngine;

[Serializable]
public class AeBetween: AeExpression
{
	internal override string ExpressionText
	{
		get
		{
			string not = IsNot ? " NOT" : string.Empty;
			return $"{Left?.Expression}{not} BETWEEN {From?.Expression} AND {To?.Expression}";
		}
	}

	public AeExpression From;
	public bool IsNot;
	public AeExpression Left;
	public AeExpression To;

	public override AeExpression Accept(AeRewriterBase rewriter)
	{
		Left = Left?.Accept(rewriter);
		From = From?.Accept(rewriter);
		To = To?.Accept(rewriter);


		return rewriter.Between(this);
	}

	public override void Accept(AeVisitorBase visitor)
	{
		// Left is visited before this node is pushed, so only From and To are visited while the
		// BETWEEN node is on the stack.
		Left?.Accept(visitor);
		visitor.PushNode(this);
		From?.Accept(visitor);
		To?.Accept(visitor);
		visitor.PopNode();
		visitor.Between(this);
	}
}
