namespace Selmerel.Parsers.Monarch
{
    using Antlr4.Runtime.Misc;
    using Antlr4.Runtime.Tree;

    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
    [System.CLSCompliant(false)]
    public interface IParamStringListener : IParseTreeListener {
        void EnterParameter([NotNull] ParamStringParser.ParameterContext context);
        void ExitParameter([NotNull] ParamStringParser.ParameterContext context);
        void EnterExpression([NotNull] ParamStringParser.ExpressionContext context);
        void ExitExpression([NotNull] ParamStringParser.ExpressionContext context);
        void EnterConditional_or_expression([NotNull] ParamStringParser.Conditional_or_expressionContext context);
        void ExitConditional_or_expression([NotNull] ParamStringParser.Conditional_or_expressionContext context);
        void EnterConditional_and_expression([NotNull] ParamStringParser.Conditional_and_expressionContext context);
        void ExitConditional_and_expression([NotNull] ParamStringParser.Conditional_and_expressionContext context);
        void EnterEquality_expression([NotNull] ParamStringParser.Equality_expressionContext context);
        void ExitEquality_expression([NotNull] ParamStringParser.Equality_expressionContext context);
        void EnterIs_expression([NotNull] ParamStringParser.Is_expressionContext context);
        void ExitIs_expression([NotNull] ParamStringParser.Is_expressionContext context);
        void EnterRelational_expression([NotNull] ParamStringParser.Relational_expressionContext context);
        void ExitRelational_expression([NotNull] ParamStringParser.Relational_expressionContext context);
        void EnterIn_clause([NotNull] ParamStringParser.In_clauseContext context);
        void ExitIn_clause([NotNull] ParamStringParser.In_clauseContext context);
        void EnterLike_expression([NotNull] ParamStringParser.Like_expressionContext context);
        void ExitLike_expression([NotNull] ParamStringParser.Like_expressionContext context);
        void EnterBetween_expression([NotNull] ParamStringParser.Between_expressionContext context);
        void ExitBetween_expression([NotNull] ParamStringParser.Between_expressionContext context);
        void EnterAdditive_expression([NotNull] ParamStringParser.Additive_expressionContext context);
        void ExitAdditive_expression([NotNull] ParamStringParser.Additive_expressionContext context);
        void EnterMultiplicative_expression([NotNull] ParamStringParser.Multiplicative_expressionContext context);
        void ExitMultiplicative_expression([NotNull] ParamStringParser.Multiplicative_expressionContext context);
        void EnterUnary_expression([NotNull] ParamStringParser.Unary_expressionContext context);
        void ExitUnary_expression([NotNull] ParamStringParser.Unary_expressionContext context);
        void EnterPrimary_expression([NotNull] ParamStringParser.Primary_expressionContext context);
        void ExitPrimary_expression([NotNull] ParamStringParser.Primary_expressionContext context);
        void EnterMethod_args([NotNull] ParamStringParser.Method_argsContext context);
        void ExitMethod_args([NotNull] ParamStringParser.Method_argsContext context);
        void EnterArgument_list([NotNull] ParamStringParser.Argument_listContext context);
        void ExitArgument_list([NotNull] ParamStringParser.Argument_listContext context);
        void EnterIdentifier_list([NotNull] ParamStringParser.Identifier_listContext context);
        void ExitIdentifier_list([NotNull] ParamStringParser.Identifier_listContext context);
        void EnterArgument_value([NotNull] ParamStringParser.Argument_valueContext context);
        void ExitArgument_value([NotNull] ParamStringParser.Argument_valueContext context);
        void EnterIdentifier_expression([NotNull] ParamStringParser.Identifier_expressionContext context);
        void ExitIdentifier_expression([NotNull] ParamStringParser.Identifier_expressionContext context);
        void EnterIdentifier2([NotNull] ParamStringParser.Identifier2Context context);
        void ExitIdentifier2([NotNull] ParamStringParser.Identifier2Context context);
        void EnterMember_access([NotNull] ParamStringParser.Member_accessContext context);
        void ExitMember_access([NotNull] ParamStringParser.Member_accessContext context);
        void EnterParenthesized_expression([NotNull] ParamStringParser.Parenthesized_expressionContext context);
        void ExitParenthesized_expression([NotNull] ParamStringParser.Parenthesized_expressionContext context);
        void EnterLiteral([NotNull] ParamStringParser.LiteralContext context);
        void ExitLiteral([NotNull] ParamStringParser.LiteralContext context);
        void EnterNull_literal([NotNull] ParamStringParser.Null_literalContext context);
        void ExitNull_literal([NotNull] ParamStringParser.Null_literalContext context);
        void EnterBoolean_literal([NotNull] ParamStringParser.Boolean_literalContext context);
        void ExitBoolean_literal([NotNull] ParamStringParser.Boolean_literalContext context);
    }
}
