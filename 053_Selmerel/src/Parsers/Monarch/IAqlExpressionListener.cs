using System.CodeDom.Compiler;
using Antlr4.Runtime.Misc;

namespace Selmerel.Parsers.Monarch;

/// An interface for a Listener of the parse tree events of the AqlExpression parser
[GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public interface IAqlExpressionListener : Antlr4.Runtime.Tree.IParseTreeListener 
{
	void EnterExpression([NotNull] AqlExpressionParser.ExpressionContext context);

	void ExitExpression([NotNull] AqlExpressionParser.ExpressionContext context);

	void EnterConditional_or_expression([NotNull] AqlExpressionParser.Conditional_or_expressionContext context);

	void ExitConditional_or_expression([NotNull] AqlExpressionParser.Conditional_or_expressionContext context);

	void EnterConditional_and_expression([NotNull] AqlExpressionParser.Conditional_and_expressionContext context);

	void ExitConditional_and_expression([NotNull] AqlExpressionParser.Conditional_and_expressionContext context);

	void EnterEquality_expression([NotNull] AqlExpressionParser.Equality_expressionContext context);

	void ExitEquality_expression([NotNull] AqlExpressionParser.Equality_expressionContext context);

	void EnterIs_expression([NotNull] AqlExpressionParser.Is_expressionContext context);

	void ExitIs_expression([NotNull] AqlExpressionParser.Is_expressionContext context);

	void EnterRelational_expression([NotNull] AqlExpressionParser.Relational_expressionContext context);

	void ExitRelational_expression([NotNull] AqlExpressionParser.Relational_expressionContext context);

	void EnterIn_clause([NotNull] AqlExpressionParser.In_clauseContext context);

	void ExitIn_clause([NotNull] AqlExpressionParser.In_clauseContext context);

	void EnterLike_expression([NotNull] AqlExpressionParser.Like_expressionContext context);

	void ExitLike_expression([NotNull] AqlExpressionParser.Like_expressionContext context);

	void EnterBetween_expression([NotNull] AqlExpressionParser.Between_expressionContext context);

	void ExitBetween_expression([NotNull] AqlExpressionParser.Between_expressionContext context);

	void EnterAdditive_expression([NotNull] AqlExpressionParser.Additive_expressionContext context);

	void ExitAdditive_expression([NotNull] AqlExpressionParser.Additive_expressionContext context);

	void EnterMultiplicative_expression([NotNull] AqlExpressionParser.Multiplicative_expressionContext context);

	void ExitMultiplicative_expression([NotNull] AqlExpressionParser.Multiplicative_expressionContext context);

	void EnterUnary_expression([NotNull] AqlExpressionParser.Unary_expressionContext context);

	void ExitUnary_expression([NotNull] AqlExpressionParser.Unary_expressionContext context);

	void EnterPrimary_expression([NotNull] AqlExpressionParser.Primary_expressionContext context);

	void ExitPrimary_expression([NotNull] AqlExpressionParser.Primary_expressionContext context);

	void EnterMethod_args([NotNull] AqlExpressionParser.Method_argsContext context);

	void ExitMethod_args([NotNull] AqlExpressionParser.Method_argsContext context);

	void EnterArgument_list([NotNull] AqlExpressionParser.Argument_listContext context);

	void ExitArgument_list([NotNull] AqlExpressionParser.Argument_listContext context);
	
	void EnterIdentifier_list([NotNull] AqlExpressionParser.Identifier_listContext context);

	void ExitIdentifier_list([NotNull] AqlExpressionParser.Identifier_listContext context);
	
	void EnterArgument_value([NotNull] AqlExpressionParser.Argument_valueContext context);

	void ExitArgument_value([NotNull] AqlExpressionParser.Argument_valueContext context);

	void EnterIdentifier_expression([NotNull] AqlExpressionParser.Identifier_expressionContext context);

	void ExitIdentifier_expression([NotNull] AqlExpressionParser.Identifier_expressionContext context);

	void EnterIdentifier2([NotNull] AqlExpressionParser.Identifier2Context context);

	void ExitIdentifier2([NotNull] AqlExpressionParser.Identifier2Context context);

	void EnterMember_access([NotNull] AqlExpressionParser.Member_accessContext context);

	void ExitMember_access([NotNull] AqlExpressionParser.Member_accessContext context);

	void EnterParenthesized_expression([NotNull] AqlExpressionParser.Parenthesized_expressionContext context);

	void ExitParenthesized_expression([NotNull] AqlExpressionParser.Parenthesized_expressionContext context);

	void EnterLiteral([NotNull] AqlExpressionParser.LiteralContext context);

	void ExitLiteral([NotNull] AqlExpressionParser.LiteralContext context);

	void EnterNull_literal([NotNull] AqlExpressionParser.Null_literalContext context);

	void ExitNull_literal([NotNull] AqlExpressionParser.Null_literalContext context);

	void EnterBoolean_literal([NotNull] AqlExpressionParser.Boolean_literalContext context);

	void ExitBoolean_literal([NotNull] AqlExpressionParser.Boolean_literalContext context);
}
