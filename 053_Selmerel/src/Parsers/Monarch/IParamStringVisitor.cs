namespace Selmerel.Parsers.Monarch
{
    using Antlr4.Runtime.Misc;
    using Antlr4.Runtime.Tree;

    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
    [System.CLSCompliant(false)]
    public interface IParamStringVisitor<Result> : IParseTreeVisitor<Result> {
        Result VisitParameter([NotNull] ParamStringParser.ParameterContext context);
        Result VisitExpression([NotNull] ParamStringParser.ExpressionContext context);
        Result VisitConditional_or_expression([NotNull] ParamStringParser.Conditional_or_expressionContext context);
        Result VisitConditional_and_expression([NotNull] ParamStringParser.Conditional_and_expressionContext context);
        Result VisitEquality_expression([NotNull] ParamStringParser.Equality_expressionContext context);
        Result VisitIs_expression([NotNull] ParamStringParser.Is_expressionContext context);
        Result VisitRelational_expression([NotNull] ParamStringParser.Relational_expressionContext context);
        Result VisitIn_clause([NotNull] ParamStringParser.In_clauseContext context);
        Result VisitLike_expression([NotNull] ParamStringParser.Like_expressionContext context);
        Result VisitBetween_expression([NotNull] ParamStringParser.Between_expressionContext context);
        Result VisitAdditive_expression([NotNull] ParamStringParser.Additive_expressionContext context);
        Result VisitMultiplicative_expression([NotNull] ParamStringParser.Multiplicative_expressionContext context);
        Result VisitUnary_expression([NotNull] ParamStringParser.Unary_expressionContext context);
        Result VisitPrimary_expression([NotNull] ParamStringParser.Primary_expressionContext context);
        Result VisitMethod_args([NotNull] ParamStringParser.Method_argsContext context);
        Result VisitArgument_list([NotNull] ParamStringParser.Argument_listContext context);
        Result VisitIdentifier_list([NotNull] ParamStringParser.Identifier_listContext context);
        Result VisitArgument_value([NotNull] ParamStringParser.Argument_valueContext context);
        Result VisitIdentifier_expression([NotNull] ParamStringParser.Identifier_expressionContext context);
        Result VisitIdentifier2([NotNull] ParamStringParser.Identifier2Context context);
        Result VisitMember_access([NotNull] ParamStringParser.Member_accessContext context);
        Result VisitParenthesized_expression([NotNull] ParamStringParser.Parenthesized_expressionContext context);
        Result VisitLiteral([NotNull] ParamStringParser.LiteralContext context);
        Result VisitNull_literal([NotNull] ParamStringParser.Null_literalContext context);
        Result VisitBoolean_literal([NotNull] ParamStringParser.Boolean_literalContext context);
    }
}
