/*
 * Holds an ordered list of argument expressions, renders them as comma-separated text, and passes
 * visitors and rewriters through each element in order.
 */
using System;
using Selmerel.Core;

namespace Selmerel.RulesEngine
{
	[Serializable]
	public class AeArguments : AeExpression
	{
		public AeExprList Nodes { get; } = new();

		public override string Token => string.Empty;

		internal override string ExpressionText
		{
			get
			{
				string result = string.Empty;

				for (int i = 0; i < Nodes.Count; i++)
				{
					AeExpression exp = Nodes[i];
					if (i > 0)
						result += ",";
					result += exp?.Expression;
				}

				return result;
			}
		}

		public void AddArgument(AeArgument thisArg)
		{
			Nodes.Add(thisArg);
		}

		public override void Accept(AeVisitorBase visitor)
		{
			visitor.PushNode(this);
			foreach (AeExpression tok in Nodes)
			{
				tok.Accept(visitor);
			}
			visitor.PopNode();
			// The single-argument node calls its callback before popping; here the node is popped
			// first, so the visitor's stack no longer holds this list when Arguments runs.
			visitor.Arguments(this);
		}

		public override AeExpression Accept(AeRewriterBase rewriter)
		{
			for (int i = 0; i < Nodes.Count; i++)
			{
				Nodes[i] = Nodes[i].Accept(rewriter);
			}
			return rewriter.Arguments(this);
		}
	}
}
