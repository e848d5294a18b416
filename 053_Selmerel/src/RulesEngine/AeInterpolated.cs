/*
 * Represents an interpolated string as a list of parts, and sets its type to a string value when
 * constructed. Its text is $" followed by each part's own text and a closing quote.
 */
using System;
using System.Linq;
using System.Text;
using Selmerel.Core;

namespace Selmerel.RulesEngine
{
	/// <summary>
	/// Represents a String interpolated expression
	/// https://learn.microsoft.com/en-us/dotnet/csharp/language-reference/tokens/interpolated
	/// </summary>
	[Serializable]
	public class AeInterpolated : AeExpression
	{
		public AeExprList Nodes = new AeExprList();

		public AeInterpolated()
		{
			DataType = DataType.String;
			NetType = typeof(string);
			ObjectType = RuleObjectType.Value;
		}

		/// <summary>
		/// A number between zero and total nodes.
		/// </summary>
		public override int Index { get; set; }

		internal override string ExpressionText
		{
			get
			{
				var sb = new StringBuilder();
				sb.Append("$\"");
				foreach (var node in Nodes)
				{
					sb.Append(node.ExpressionText);
				}

				sb.Append('\"');
				return sb.ToString();
			}
		}

		public override string Token => string.Empty;

		public override string ToString()
		{
			return ExpressionText;
		}

		public override void Accept(AeVisitorBase visitor)
		{
			// Unlike a binary node, this node is pushed before any part is visited, so every part
			// sees it on the stack.
			visitor.PushNode(this);
			foreach (var node in this.Nodes)
			{
				node.Accept(visitor);
			}

			visitor.PopNode();
			visitor.Interpolated(this);
		}

		public override AeExpression Accept(AeRewriterBase rewriter)
		{
			// Rewriting builds a new node rather than changing this one. The new node gets the
			// rewritten parts and this TextRange, and no rewriter method is called for the node
			// itself.
			var args = Nodes.Select(item => item.Accept(rewriter)).ToArray();
			var result = new AeInterpolated ()
			{
				TextRange = TextRange,
			};
			result.Nodes.AddRange(args);
			return result;
		}
	}
}
