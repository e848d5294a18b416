// ANTLR GENERATED CODE: DO NOT EDIT
namespace Selmerel.Parsers.Monarch {
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using IToken = Antlr4.Runtime.IToken;

/// <summary>
/// This class provides an empty implementation of <see cref="IMonarchVisitor{Result}"/>,
/// which can be extended to create a visitor which only needs to handle a subset
/// of the available methods.
/// </summary>
/// <typeparam name="Result">
/// The return type of the visit operation. Use <see cref="VoidResult"/> for
/// operations with no return type.
/// </typeparam>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public partial class MonarchBaseVisitor<Result> : AbstractParseTreeVisitor<Result>, IMonarchVisitor<Result> {
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.prog"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitProg([NotNull] MonarchParser.ProgContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.expression"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitExpression([NotNull] MonarchParser.ExpressionContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.conditional_or_expression"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitConditional_or_expression([NotNull] MonarchParser.Conditional_or_expressionContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.conditional_and_expression"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitConditional_and_expression([NotNull] MonarchParser.Conditional_and_expressionContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.equality_expression"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitEquality_expression([NotNull] MonarchParser.Equality_expressionContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.relational_expression"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitRelational_expression([NotNull] MonarchParser.Relational_expressionContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.in_clause"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitIn_clause([NotNull] MonarchParser.In_clauseContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.additive_expression"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitAdditive_expression([NotNull] MonarchParser.Additive_expressionContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.multiplicative_expression"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitMultiplicative_expression([NotNull] MonarchParser.Multiplicative_expressionContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.unary_expression"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitUnary_expression([NotNull] MonarchParser.Unary_expressionContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.primary_expression"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitPrimary_expression([NotNull] MonarchParser.Primary_expressionContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.primary_expression_start"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitPrimary_expression_start([NotNull] MonarchParser.Primary_expression_startContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.in_clause_args"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitIn_clause_args([NotNull] MonarchParser.In_clause_argsContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.method_invocation"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitMethod_invocation([NotNull] MonarchParser.Method_invocationContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.argument_list"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitArgument_list([NotNull] MonarchParser.Argument_listContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.argument_value"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitArgument_value([NotNull] MonarchParser.Argument_valueContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.member_access"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitMember_access([NotNull] MonarchParser.Member_accessContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.parenthesized_expression"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitParenthesized_expression([NotNull] MonarchParser.Parenthesized_expressionContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.literal"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitLiteral([NotNull] MonarchParser.LiteralContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.null_literal"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitNull_literal([NotNull] MonarchParser.Null_literalContext context) { return VisitChildren((IRuleNode)context); }
	/// <summary>
	/// Visit a parse tree produced by <see cref="MonarchParser.boolean_literal"/>.
	/// <para>
	/// The default implementation returns the result of calling
	/// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
	/// </para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	public virtual Result VisitBoolean_literal([NotNull] MonarchParser.Boolean_literalContext context) { return VisitChildren((IRuleNode)context); }
}
} // namespace Selmerel.Parsers.Monarch
