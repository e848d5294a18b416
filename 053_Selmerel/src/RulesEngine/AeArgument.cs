/*
 * Wraps a single argument expression in the syntax tree. Visitors see the wrapped value before the
 * argument node itself, and rewriters replace the value before the argument is passed to the
 * rewriter.
 */
using System;
using Selmerel.Core;
using Selmerel.Parser;

namespace Selmerel.RulesEngine
{
	[Serializable]
	public class AeArgument: AeExpression
	{
		public AeExpression Value;

		public override void Accept(AeVisitorBase visitor)
		{
			visitor.PushNode(this);
			
			Value?.Accept(visitor);

			visitor.Argument(this);
			visitor.PopNode();
		}

		public override AeExpression Accept(AeRewriterBase rewriter)
		{
			Value = Value?.Accept(rewriter);
			return rewriter.Argument(this);
		}

		public AeArgument(AeExpression value)
		{
			Value = value;
			TextRange = value?.TextRange;
		}

		internal override string ExpressionText => Value?.ExpressionText;

		internal Parameter Parameter { get; set; }
	}
}
