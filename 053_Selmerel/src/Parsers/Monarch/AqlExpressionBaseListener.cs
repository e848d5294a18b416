namespace Selmerel.Parsers.Monarch
{
  using System;
  using Antlr4.Runtime.Misc;
  using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
  using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
  using IToken = Antlr4.Runtime.IToken;
  using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

  /// <summary>
  /// This class provides an empty implementation of <see cref="IAqlExpressionListener"/>,
  /// which can be extended to create a listener which only needs to handle a subset
  /// of the available methods.
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
  [System.CLSCompliant(false)]
  public class AqlExpressionBaseListener : IAqlExpressionListener
  {
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterExpression([NotNull] AqlExpressionParser.ExpressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitExpression([NotNull] AqlExpressionParser.ExpressionContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.conditional_or_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterConditional_or_expression([NotNull] AqlExpressionParser.Conditional_or_expressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.conditional_or_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitConditional_or_expression([NotNull] AqlExpressionParser.Conditional_or_expressionContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.conditional_and_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterConditional_and_expression([NotNull] AqlExpressionParser.Conditional_and_expressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.conditional_and_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitConditional_and_expression([NotNull] AqlExpressionParser.Conditional_and_expressionContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.equality_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterEquality_expression([NotNull] AqlExpressionParser.Equality_expressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.equality_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitEquality_expression([NotNull] AqlExpressionParser.Equality_expressionContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.is_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterIs_expression([NotNull] AqlExpressionParser.Is_expressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.is_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitIs_expression([NotNull] AqlExpressionParser.Is_expressionContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.relational_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterRelational_expression([NotNull] AqlExpressionParser.Relational_expressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.relational_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitRelational_expression([NotNull] AqlExpressionParser.Relational_expressionContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.in_clause"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterIn_clause([NotNull] AqlExpressionParser.In_clauseContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.in_clause"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitIn_clause([NotNull] AqlExpressionParser.In_clauseContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.like_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterLike_expression([NotNull] AqlExpressionParser.Like_expressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.like_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitLike_expression([NotNull] AqlExpressionParser.Like_expressionContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.between_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterBetween_expression([NotNull] AqlExpressionParser.Between_expressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.between_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitBetween_expression([NotNull] AqlExpressionParser.Between_expressionContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.additive_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterAdditive_expression([NotNull] AqlExpressionParser.Additive_expressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.additive_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitAdditive_expression([NotNull] AqlExpressionParser.Additive_expressionContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.multiplicative_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterMultiplicative_expression([NotNull] AqlExpressionParser.Multiplicative_expressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.multiplicative_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitMultiplicative_expression([NotNull] AqlExpressionParser.Multiplicative_expressionContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.unary_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterUnary_expression([NotNull] AqlExpressionParser.Unary_expressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.unary_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitUnary_expression([NotNull] AqlExpressionParser.Unary_expressionContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.primary_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterPrimary_expression([NotNull] AqlExpressionParser.Primary_expressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.primary_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitPrimary_expression([NotNull] AqlExpressionParser.Primary_expressionContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.method_args"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterMethod_args([NotNull] AqlExpressionParser.Method_argsContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.method_args"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitMethod_args([NotNull] AqlExpressionParser.Method_argsContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.argument_list"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterArgument_list([NotNull] AqlExpressionParser.Argument_listContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.argument_list"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitArgument_list([NotNull] AqlExpressionParser.Argument_listContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.identifier_list"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterIdentifier_list([NotNull] AqlExpressionParser.Identifier_listContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.identifier_list"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitIdentifier_list([NotNull] AqlExpressionParser.Identifier_listContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.argument_value"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterArgument_value([NotNull] AqlExpressionParser.Argument_valueContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.argument_value"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitArgument_value([NotNull] AqlExpressionParser.Argument_valueContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.identifier_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterIdentifier_expression([NotNull] AqlExpressionParser.Identifier_expressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.identifier_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitIdentifier_expression([NotNull] AqlExpressionParser.Identifier_expressionContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.identifier2"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterIdentifier2([NotNull] AqlExpressionParser.Identifier2Context context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.identifier2"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitIdentifier2([NotNull] AqlExpressionParser.Identifier2Context context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.member_access"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterMember_access([NotNull] AqlExpressionParser.Member_accessContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.member_access"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitMember_access([NotNull] AqlExpressionParser.Member_accessContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.parenthesized_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterParenthesized_expression([NotNull] AqlExpressionParser.Parenthesized_expressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.parenthesized_expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitParenthesized_expression([NotNull] AqlExpressionParser.Parenthesized_expressionContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.literal"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterLiteral([NotNull] AqlExpressionParser.LiteralContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.literal"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitLiteral([NotNull] AqlExpressionParser.LiteralContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.null_literal"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterNull_literal([NotNull] AqlExpressionParser.Null_literalContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.null_literal"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitNull_literal([NotNull] AqlExpressionParser.Null_literalContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see
    /// cref="AqlExpressionParser.boolean_literal"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterBoolean_literal([NotNull] AqlExpressionParser.Boolean_literalContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see
    /// cref="AqlExpressionParser.boolean_literal"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitBoolean_literal([NotNull] AqlExpressionParser.Boolean_literalContext context) { }

    /// <inheritdoc/>
    /// <remarks>The default implementation does nothing.</remarks>
    public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
    /// <inheritdoc/>
    /// <remarks>The default implementation does nothing.</remarks>
    public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
    /// <inheritdoc/>
    /// <remarks>The default implementation does nothing.</remarks>
    public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
    /// <inheritdoc/>
    /// <remarks>The default implementation does nothing.</remarks>
    public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
  }
} // namespace Selmerel.Parsers.Monarch
