/*
 * Represents indexing Left by Arg, rendered with inner spaces as "a[ 0 ]". Visitors see Left, then
 * Arg with the node pushed, then the node; rewriters replace Left and Arg before calling Indexer.
 */
using System;

namespace Selmerel.RulesEngine
{
	[Serializable]
	public class AeIndexer : AeExpression
	{
		public AeIndexer(AeExpression left, AeExpression arg)
		{
			this.Left = left;
			this.Arg = arg;
		}

		public AeExpression Left { get; set; }

		public AeExpression Arg { get; set; }

		internal override string ExpressionText => Left?.Expression + "[ " + this.Arg?.Expression + " ]";

		public override string Token => string.Empty;

		public override void Accept(AeVisitorBase visitor)
		{
			Left.Accept(visitor);
			visitor.PushNode(this);
			Arg.Accept(visitor);
			visitor.PopNode();
			visitor.Indexer(this);
		}

		public override AeExpression Accept(AeRewriterBase rewriter)
		{
			Left = Left.Accept(rewriter);
			Arg = Arg.Accept(rewriter);
			return rewriter.Indexer(this);
		}
	}
}
