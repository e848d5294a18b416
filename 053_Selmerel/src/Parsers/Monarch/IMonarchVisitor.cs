namespace Selmerel.Parsers.Monarch
{
    using Antlr4.Runtime.Misc;
    using Antlr4.Runtime.Tree;

    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
    [System.CLSCompliant(false)]
    public interface IMonarchVisitor<Result> : IParseTreeVisitor<Result> {
        Result VisitProg([NotNull] MonarchParser.ProgContext context);
        Result VisitExpression([NotNull] MonarchParser.ExpressionContext context);
        Result VisitConditional_or_expression([NotNull] MonarchParser.Conditional_or_expressionContext context);
        Result VisitConditional_and_expression([NotNull] MonarchParser.Conditional_and_expressionContext context);
        Result VisitEquality_expression([NotNull] MonarchParser.Equality_expressionContext context);
        Result VisitRelational_expression([NotNull] MonarchParser.Relational_expressionContext context);
        Result VisitIn_clause([NotNull] MonarchParser.In_clauseContext context);
        Result VisitAdditive_expression([NotNull] MonarchParser.Additive_expressionContext context);
        Result VisitMultiplicative_expression([NotNull] MonarchParser.Multiplicative_expressionContext context);
        Result VisitUnary_expression([NotNull] MonarchParser.Unary_expressionContext context);
        Result VisitPrimary_expression([NotNull] MonarchParser.Primary_expressionContext context);
        Result VisitPrimary_expression_start([NotNull] MonarchParser.Primary_expression_startContext context);
        Result VisitIn_clause_args([NotNull] MonarchParser.In_clause_argsContext context);
        Result VisitMethod_invocation([NotNull] MonarchParser.Method_invocationContext context);
        Result VisitArgument_list([NotNull] MonarchParser.Argument_listContext context);
        Result VisitArgument_value([NotNull] MonarchParser.Argument_valueContext context);
        Result VisitMember_access([NotNull] MonarchParser.Member_accessContext context);
        Result VisitParenthesized_expression([NotNull] MonarchParser.Parenthesized_expressionContext context);
        Result VisitLiteral([NotNull] MonarchParser.LiteralContext context);
        Result VisitNull_literal([NotNull] MonarchParser.Null_literalContext context);
        Result VisitBoolean_literal([NotNull] MonarchParser.Boolean_literalContext context);
    }
}
