/*
 * Represents a call in which Left names the function and Args holds the argument list. Visitors
 * see Left, then the arguments with the call pushed, then the call. Rewriters replace Left and
 * Args before handing the node to rewriter.Function.
 */
using System;
using Selmerel.Core;
using Selmerel.Parser;

namespace Selmerel.RulesEngine
{
	/// <summary>
	/// Summary description for Function.
	/// </summary>
	[Serializable]
	public class AeFunction : AeExpression
	{
		internal ObjectPath CollectionAnchor;

		public AeFunction()
		{
		}

		public AeFunction(AeExpression expr, AeExpression args)
		{
			this.Left = expr;
			// The cast requires args to be an AeArguments; any other node type throws
			// InvalidCastException.
			this.Args = (AeArguments)args;
		}

		public AeFunction(AeExpression expr, AeExpression[] args)
		{
			this.Left = expr;
			this.Args = new AeArguments();
			this.Args.Nodes.AddRange(args);
		}

		public AeFunction(string name, params AeExpression[] args)
		{
			Left = new AeIdentifier(name);
			Args = new AeArguments();
			this.Args.Nodes.AddRange(args);
		}


		public AeArguments Args { get; set; } = new AeArguments();

		public FunctionLevelType FunctionLevel { get; set; }

		public IMetaFunction Function;

		public AeExpression Left { get; set; }

		public override string Token => string.Empty;

		/// <summary>
		/// Renders as name(args), with the Args text inside the parentheses and nothing there when
		/// Args is null.
		/// </summary>
		internal override string ExpressionText => this.Left?.Expression + "(" + this.Args?.Expression + ")";

		public override void Accept(AeVisitorBase visitor)
		{
			Left.Accept(visitor);
			visitor.PushNode(this);
			Args.Accept(visitor);
			visitor.PopNode();
			visitor.Function(this);
		}

		public override AeExpression Accept(AeRewriterBase rewriter)
		{
			Left = Left.Accept(rewriter);
			this.Args = (AeArguments)this.Args.Accept(rewriter);
			return rewriter.Function(this);
		}

	}
}
