/*
 * Represents an EXISTS or NOT EXISTS test over a Query expression, rendered as "EXIST (...)" with
 * an optional "NOT " prefix. Visitors see the Query before the node, while rewriting is left
 * entirely to the rewriter's Exists.
 */
using System;

namespace Selmerel.RulesEngine
{
	/// <summary>
	/// Summary description for Exists.
	/// </summary>
	[Serializable]
	public class AeExists : AeExpression
	{
		public bool NotExists;
		public AeExpression Query;

		internal override string ExpressionText
		{
			get 
			{
				return string.Concat(NotExists ? "NOT " : "", "EXIST (", this.Query?.Expression, ")"); 
			}
		}

		public override AeExpression Accept(AeRewriterBase rewriter)
		{
			return rewriter.Exists(this);
		}

		public override void Accept(AeVisitorBase visitor)
		{
			Query?.Accept(visitor);
			visitor.Exists(this);
		}
	}
}
