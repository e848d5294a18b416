/*
 * Represents a membership test rendered as "Left IN (Args)" or "Left NOT IN (Args)". Visitors see
 * Left, then the arguments with this node pushed, then the node; rewriters replace both before
 * calling InClause.
 */
using System;
namespace Selmerel.RulesEngine
{
	[Serializable]
	public class AeInClause : AeExpression
	{
		public bool IsNot;

		public AeInClause()
		{
		}

		public AeInClause(AeExpression expr, AeExpression args, bool isNot)
		{
			Left = expr;
			// args must be an AeArguments; any other node type makes the cast throw.
			Args = (AeArguments)args;
			IsNot = isNot;
		}

		public AeArguments Args { get; set; } = new AeArguments();

		public AeExpression Left { get; set; }

		public override string Token => "";

		internal override string ExpressionText
		{
			get
			{
				string op = IsNot ? "NOT IN" : "IN";
				return string.Format("{0} {1} ({2})", this.Left?.Expression, op, this.Args?.Expression);
			}
		}

		public override void Accept(AeVisitorBase visitor)
		{
			Left.Accept(visitor);
			visitor.PushNode(this);
			Args.Accept(visitor);
			visitor.PopNode();
			visitor.InClause(this);
		}

		public override AeExpression Accept(AeRewriterBase rewriter)
		{
			Left = Left.Accept(rewriter);
			Args = (AeArguments)Args.Accept(rewriter);
			return rewriter.InClause(this);
		}
	}
}
