namespace Selmerel.Parsers.Monarch
{
  using System;
  using Antlr4.Runtime.Misc;
  using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
  using IToken = Antlr4.Runtime.IToken;
  using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

  /// <summary>
  /// This class provides an empty implementation of <see cref="IAqlExpressionVisitor{Result}"/>,
  /// which can be extended to create a visitor which only needs to handle a subset
  /// of the available methods.
  /// </summary>
  /// <typeparam name="Result">The return type of the visit operation.</typeparam>
  [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
  [System.CLSCompliant(false)]
  public class AqlExpressionBaseVisitor<Result> : Antlr4.Runtime.Tree.AbstractParseTreeVisitor<Result>, IAqlExpressionVisitor<Result>
  {
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.expression"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitExpression([NotNull] AqlExpressionParser.ExpressionContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.conditional_or_expression"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitConditional_or_expression([NotNull] AqlExpressionParser.Conditional_or_expressionContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.conditional_and_expression"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitConditional_and_expression([NotNull] AqlExpressionParser.Conditional_and_expressionContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.equality_expression"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitEquality_expression([NotNull] AqlExpressionParser.Equality_expressionContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.is_expression"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIs_expression([NotNull] AqlExpressionParser.Is_expressionContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.relational_expression"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitRelational_expression([NotNull] AqlExpressionParser.Relational_expressionContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.in_clause"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIn_clause([NotNull] AqlExpressionParser.In_clauseContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.like_expression"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitLike_expression([NotNull] AqlExpressionParser.Like_expressionContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.between_expression"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitBetween_expression([NotNull] AqlExpressionParser.Between_expressionContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.additive_expression"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitAdditive_expression([NotNull] AqlExpressionParser.Additive_expressionContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.multiplicative_expression"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitMultiplicative_expression([NotNull] AqlExpressionParser.Multiplicative_expressionContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.unary_expression"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitUnary_expression([NotNull] AqlExpressionParser.Unary_expressionContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.primary_expression"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitPrimary_expression([NotNull] AqlExpressionParser.Primary_expressionContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.method_args"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitMethod_args([NotNull] AqlExpressionParser.Method_argsContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.argument_list"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitArgument_list([NotNull] AqlExpressionParser.Argument_listContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.identifier_list"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIdentifier_list([NotNull] AqlExpressionParser.Identifier_listContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.argument_value"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitArgument_value([NotNull] AqlExpressionParser.Argument_valueContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.identifier_expression"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIdentifier_expression([NotNull] AqlExpressionParser.Identifier_expressionContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.identifier2"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIdentifier2([NotNull] AqlExpressionParser.Identifier2Context context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.member_access"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitMember_access([NotNull] AqlExpressionParser.Member_accessContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.parenthesized_expression"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitParenthesized_expression([NotNull] AqlExpressionParser.Parenthesized_expressionContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.literal"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitLiteral([NotNull] AqlExpressionParser.LiteralContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.null_literal"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitNull_literal([NotNull] AqlExpressionParser.Null_literalContext context) { return VisitChildren(context); }
    /// <summary>
    /// Visit a parse tree produced by <see
    /// cref="AqlExpressionParser.boolean_literal"/>.
    /// <para>
    /// The default implementation returns the result of calling <see
    /// cref="Antlr4.Runtime.Tree.AbstractParseTreeVisitor{Result}.VisitChildren"/>
    /// on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitBoolean_literal([NotNull] AqlExpressionParser.Boolean_literalContext context) { return VisitChildren(context); }
  }
} // namespace Selmerel.Parsers.Monarch
