/*
 * Represents a dotted member access such as a.b; Token and ExpressionText both join the two sides
 * with a dot.
 */
using System;

namespace Selmerel.RulesEngine
{
	/// <summary>
	/// Summary description for AeMemberAccess.
	/// </summary>
	[Serializable]
	public class AeMemberAccess : AeExpression
	{
		public AeMemberAccess(AeExpression left, AeExpression right)
		{
			this.Left = left;
			// An identifier on the left is recast as an object container rather than a function,
			// because a member is accessed through it.
			if (Left is AeIdentifier identifier)
			{
				identifier.ObjectType = RuleObjectType.Object;
				identifier.IsContainer = true;
				identifier.IsFunction = false;
			}
			this.Right = right;
		}

		public AeExpression Left { get; set; }

		public AeExpression Right { get; set; }

		public override string Token => Left?.Token + "." + Right?.Token;

		internal override string ExpressionText => this.Left?.Expression + "." +this.Right?.Expression;

		public override void Accept(AeVisitorBase visitor)
		{
			Left.Accept(visitor);
			visitor.PushNode(this);
			Right.Accept(visitor);
			visitor.PopNode();
			visitor.MemberAccess(this);
		}

		public override AeExpression Accept(AeRewriterBase rewriter)
		{
			try
			{
				// PreMemberAccess runs before either side is rewritten, and PostMemberAccess runs
				// in the finally block, so the two calls stay paired even when rewriting throws.
				rewriter.PreMemberAccess(this);
				Left = Left.Accept(rewriter);
				Right = Right.Accept(rewriter);
				return rewriter.MemberAccess(this);
			}
			finally
			{
				rewriter.PostMemberAccess(this);
			}
		}
	}
}
