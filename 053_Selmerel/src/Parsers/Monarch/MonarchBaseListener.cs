// ANTLR GENERATED CODE: DO NOT EDIT
namespace Selmerel.Parsers.Monarch {
using IToken = Antlr4.Runtime.IToken;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
using IParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;
using Antlr4.Runtime.Misc;

/// <summary>
/// This class provides an empty implementation of <see cref="IMonarchListener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public partial class MonarchBaseListener : IMonarchListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.prog"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterProg([NotNull] MonarchParser.ProgContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.prog"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitProg([NotNull] MonarchParser.ProgContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpression([NotNull] MonarchParser.ExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpression([NotNull] MonarchParser.ExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.conditional_or_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConditional_or_expression([NotNull] MonarchParser.Conditional_or_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.conditional_or_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConditional_or_expression([NotNull] MonarchParser.Conditional_or_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.conditional_and_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConditional_and_expression([NotNull] MonarchParser.Conditional_and_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.conditional_and_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConditional_and_expression([NotNull] MonarchParser.Conditional_and_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.equality_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEquality_expression([NotNull] MonarchParser.Equality_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.equality_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEquality_expression([NotNull] MonarchParser.Equality_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.relational_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRelational_expression([NotNull] MonarchParser.Relational_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.relational_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRelational_expression([NotNull] MonarchParser.Relational_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.in_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIn_clause([NotNull] MonarchParser.In_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.in_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIn_clause([NotNull] MonarchParser.In_clauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.additive_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAdditive_expression([NotNull] MonarchParser.Additive_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.additive_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAdditive_expression([NotNull] MonarchParser.Additive_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.multiplicative_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMultiplicative_expression([NotNull] MonarchParser.Multiplicative_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.multiplicative_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMultiplicative_expression([NotNull] MonarchParser.Multiplicative_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.unary_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnary_expression([NotNull] MonarchParser.Unary_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.unary_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnary_expression([NotNull] MonarchParser.Unary_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.primary_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPrimary_expression([NotNull] MonarchParser.Primary_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.primary_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPrimary_expression([NotNull] MonarchParser.Primary_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.primary_expression_start"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPrimary_expression_start([NotNull] MonarchParser.Primary_expression_startContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.primary_expression_start"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPrimary_expression_start([NotNull] MonarchParser.Primary_expression_startContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.in_clause_args"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIn_clause_args([NotNull] MonarchParser.In_clause_argsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.in_clause_args"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIn_clause_args([NotNull] MonarchParser.In_clause_argsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.method_invocation"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMethod_invocation([NotNull] MonarchParser.Method_invocationContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.method_invocation"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMethod_invocation([NotNull] MonarchParser.Method_invocationContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.argument_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArgument_list([NotNull] MonarchParser.Argument_listContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.argument_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArgument_list([NotNull] MonarchParser.Argument_listContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.argument_value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArgument_value([NotNull] MonarchParser.Argument_valueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.argument_value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArgument_value([NotNull] MonarchParser.Argument_valueContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.member_access"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMember_access([NotNull] MonarchParser.Member_accessContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.member_access"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMember_access([NotNull] MonarchParser.Member_accessContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.parenthesized_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParenthesized_expression([NotNull] MonarchParser.Parenthesized_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.parenthesized_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParenthesized_expression([NotNull] MonarchParser.Parenthesized_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLiteral([NotNull] MonarchParser.LiteralContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLiteral([NotNull] MonarchParser.LiteralContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.null_literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNull_literal([NotNull] MonarchParser.Null_literalContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.null_literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNull_literal([NotNull] MonarchParser.Null_literalContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MonarchParser.boolean_literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBoolean_literal([NotNull] MonarchParser.Boolean_literalContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MonarchParser.boolean_literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBoolean_literal([NotNull] MonarchParser.Boolean_literalContext context) { }

	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	/// <param name="node"></param>
	public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	/// <param name="node"></param>
	public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
} // namespace Selmerel.Parsers.Monarch
