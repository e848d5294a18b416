/*
 * Base for AQL syntax nodes that dispatch themselves to an AqlVisitorBase. The inherited
 * expression-visitor hook does nothing, and the rewriter hook returns null.
 */
using System;
using Antlr4.Runtime.Tree;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

[Serializable]
public abstract class AqlBase : AlBase
{
	/// <summary>
	/// Holds the parse tree this node was built from.
	/// </summary>
	public IParseTree ParserContext;

	public abstract void Accept(AqlVisitorBase visitor);

	public sealed override void Accept(AeVisitorBase visitor)
	{
	}
	
	public override AeExpression Accept(AeRewriterBase rewriter)
	{
		return null;
	}
}
