namespace Selmerel.Parsers.Monarch
{
    using Antlr4.Runtime.Misc;
    using Antlr4.Runtime.Tree;

    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
    [System.CLSCompliant(false)]
    public interface IMonarchListener : IParseTreeListener {
        void EnterProg([NotNull] MonarchParser.ProgContext context);
        void ExitProg([NotNull] MonarchParser.ProgContext context);
        void EnterExpression([NotNull] MonarchParser.ExpressionContext context);
        void ExitExpression([NotNull] MonarchParser.ExpressionContext context);
        void EnterConditional_or_expression([NotNull] MonarchParser.Conditional_or_expressionContext context);
        void ExitConditional_or_expression([NotNull] MonarchParser.Conditional_or_expressionContext context);
        void EnterConditional_and_expression([NotNull] MonarchParser.Conditional_and_expressionContext context);
        void ExitConditional_and_expression([NotNull] MonarchParser.Conditional_and_expressionContext context);
        void EnterEquality_expression([NotNull] MonarchParser.Equality_expressionContext context);
        void ExitEquality_expression([NotNull] MonarchParser.Equality_expressionContext context);
        void EnterRelational_expression([NotNull] MonarchParser.Relational_expressionContext context);
        void ExitRelational_expression([NotNull] MonarchParser.Relational_expressionContext context);
        void EnterIn_clause([NotNull] MonarchParser.In_clauseContext context);
        void ExitIn_clause([NotNull] MonarchParser.In_clauseContext context);
        void EnterAdditive_expression([NotNull] MonarchParser.Additive_expressionContext context);
        void ExitAdditive_expression([NotNull] MonarchParser.Additive_expressionContext context);
        void EnterMultiplicative_expression([NotNull] MonarchParser.Multiplicative_expressionContext context);
        void ExitMultiplicative_expression([NotNull] MonarchParser.Multiplicative_expressionContext context);
        void EnterUnary_expression([NotNull] MonarchParser.Unary_expressionContext context);
        void ExitUnary_expression([NotNull] MonarchParser.Unary_expressionContext context);
        void EnterPrimary_expression([NotNull] MonarchParser.Primary_expressionContext context);
        void ExitPrimary_expression([NotNull] MonarchParser.Primary_expressionContext context);
        void EnterPrimary_expression_start([NotNull] MonarchParser.Primary_expression_startContext context);
        void ExitPrimary_expression_start([NotNull] MonarchParser.Primary_expression_startContext context);
        void EnterIn_clause_args([NotNull] MonarchParser.In_clause_argsContext context);
        void ExitIn_clause_args([NotNull] MonarchParser.In_clause_argsContext context);
        void EnterMethod_invocation([NotNull] MonarchParser.Method_invocationContext context);
        void ExitMethod_invocation([NotNull] MonarchParser.Method_invocationContext context);
        void EnterArgument_list([NotNull] MonarchParser.Argument_listContext context);
        void ExitArgument_list([NotNull] MonarchParser.Argument_listContext context);
        void EnterArgument_value([NotNull] MonarchParser.Argument_valueContext context);
        void ExitArgument_value([NotNull] MonarchParser.Argument_valueContext context);
        void EnterMember_access([NotNull] MonarchParser.Member_accessContext context);
        void ExitMember_access([NotNull] MonarchParser.Member_accessContext context);
        void EnterParenthesized_expression([NotNull] MonarchParser.Parenthesized_expressionContext context);
        void ExitParenthesized_expression([NotNull] MonarchParser.Parenthesized_expressionContext context);
        void EnterLiteral([NotNull] MonarchParser.LiteralContext context);
        void ExitLiteral([NotNull] MonarchParser.LiteralContext context);
        void EnterNull_literal([NotNull] MonarchParser.Null_literalContext context);
        void ExitNull_literal([NotNull] MonarchParser.Null_literalContext context);
        void EnterBoolean_literal([NotNull] MonarchParser.Boolean_literalContext context);
        void ExitBoolean_literal([NotNull] MonarchParser.Boolean_literalContext context);
    }
}
