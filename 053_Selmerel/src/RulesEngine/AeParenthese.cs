/*
 * Holds two single-operand wrappers: AeParentheses renders its operand inside round brackets and
 * AeBrackets inside braces. Both push themselves before their operand is visited and are visited
 * last, and both replace the operand before calling their rewriter method.
 */
using System;

namespace Selmerel.RulesEngine
{
	/// <summary>
	/// Summary description for AeParentheses.
	/// </summary>
	[Serializable]
	public class AeParentheses : AeExpression
	{
		public AeParentheses(AeExpression operand)
		{
			Operand = operand;
		}

		public AeExpression Operand { get; set; }

		public override int Index { get; set; }

		/// <summary>
		/// Uses the operand's ExpressionText rather than Expression, so an ObjectPath on the
		/// operand does not change the output.
		/// </summary>
		internal override string ExpressionText => '(' + Operand?.ExpressionText + ')';

		public override string Token => string.Empty;

		public override void Accept(AeVisitorBase visitor)
		{
			visitor.PushNode(this);
			Operand.Accept(visitor);
			visitor.PopNode();
			visitor.Parentheses( this );
		}

		public override AeExpression Accept(AeRewriterBase rewriter)
		{
			Operand = Operand.Accept(rewriter);
			return  rewriter.Parentheses(this);
		}
	}
	[Serializable]
	public class AeBrackets : AeExpression
	{
		public AeBrackets(AeExpression operand)
		{
			Operand = operand;
		}

		public AeExpression Operand { get; set; }

		public override int Index { get; set; }

		/// <summary>
		/// AeBinaryOp joins an AeBrackets right operand straight onto its left side, with no
		/// operator between them.
		/// </summary>
		internal override string ExpressionText => '{'+ Operand?.ExpressionText + '}';

		public override string Token => string.Empty;

		public override void Accept(AeVisitorBase visitor)
		{
			visitor.PushNode(this);
			Operand.Accept(visitor);
			visitor.PopNode();
			visitor.Brackets( this );
		}

		public override AeExpression Accept(AeRewriterBase rewriter)
		{
			Operand = Operand.Accept(rewriter);
			return rewriter.Brackets(this);
		}
	}
}
