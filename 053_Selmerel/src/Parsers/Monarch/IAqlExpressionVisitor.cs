using System.CodeDom.Compiler;
using Antlr4.Runtime.Misc;

namespace Selmerel.Parsers.Monarch;

/// An interface for a Visitor, should users want to visit the Parser instead
[GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public interface IAqlExpressionVisitor<Result> : Antlr4.Runtime.Tree.IParseTreeVisitor<Result> 
{
	Result VisitExpression([NotNull] AqlExpressionParser.ExpressionContext context);

	Result VisitConditional_or_expression([NotNull] AqlExpressionParser.Conditional_or_expressionContext context);

	Result VisitConditional_and_expression([NotNull] AqlExpressionParser.Conditional_and_expressionContext context);

	Result VisitEquality_expression([NotNull] AqlExpressionParser.Equality_expressionContext context);

	Result VisitIs_expression([NotNull] AqlExpressionParser.Is_expressionContext context);

	Result VisitRelational_expression([NotNull] AqlExpressionParser.Relational_expressionContext context);

	Result VisitIn_clause([NotNull] AqlExpressionParser.In_clauseContext context);

	Result VisitLike_expression([NotNull] AqlExpressionParser.Like_expressionContext context);

	Result VisitBetween_expression([NotNull] AqlExpressionParser.Between_expressionContext context);

	Result VisitAdditive_expression([NotNull] AqlExpressionParser.Additive_expressionContext context);

	Result VisitMultiplicative_expression([NotNull] AqlExpressionParser.Multiplicative_expressionContext context);

	Result VisitUnary_expression([NotNull] AqlExpressionParser.Unary_expressionContext context);

	Result VisitPrimary_expression([NotNull] AqlExpressionParser.Primary_expressionContext context);

	Result VisitMethod_args([NotNull] AqlExpressionParser.Method_argsContext context);

	Result VisitArgument_list([NotNull] AqlExpressionParser.Argument_listContext context);

	Result VisitIdentifier_list([NotNull] AqlExpressionParser.Identifier_listContext context);

	Result VisitArgument_value([NotNull] AqlExpressionParser.Argument_valueContext context);

	Result VisitIdentifier_expression([NotNull] AqlExpressionParser.Identifier_expressionContext context);

	Result VisitIdentifier2([NotNull] AqlExpressionParser.Identifier2Context context);

	Result VisitMember_access([NotNull] AqlExpressionParser.Member_accessContext context);

	Result VisitParenthesized_expression([NotNull] AqlExpressionParser.Parenthesized_expressionContext context);

	Result VisitLiteral([NotNull] AqlExpressionParser.LiteralContext context);

	Result VisitNull_literal([NotNull] AqlExpressionParser.Null_literalContext context);

	Result VisitBoolean_literal([NotNull] AqlExpressionParser.Boolean_literalContext context);
}
