namespace Selmerel.Parsers.Monarch
{
    using Antlr4.Runtime.Misc;
    using Antlr4.Runtime.Tree;

    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
    [System.CLSCompliant(false)]
    public interface IAqlVisitor<Result> : IParseTreeVisitor<Result> {
        Result VisitProg([NotNull] AqlParser.ProgContext context);
        Result VisitQuery([NotNull] AqlParser.QueryContext context);
        Result VisitSelect_clause([NotNull] AqlParser.Select_clauseContext context);
        Result VisitTop_clause([NotNull] AqlParser.Top_clauseContext context);
        Result VisitSkip_clause([NotNull] AqlParser.Skip_clauseContext context);
        Result VisitSelect_items([NotNull] AqlParser.Select_itemsContext context);
        Result VisitSelect_item([NotNull] AqlParser.Select_itemContext context);
        Result VisitFrom_clause([NotNull] AqlParser.From_clauseContext context);
        Result VisitWhere_clause([NotNull] AqlParser.Where_clauseContext context);
        Result VisitOrder_clause([NotNull] AqlParser.Order_clauseContext context);
        Result VisitOrder_by_items([NotNull] AqlParser.Order_by_itemsContext context);
        Result VisitOrder_by_item([NotNull] AqlParser.Order_by_itemContext context);
        Result VisitGroup_clause([NotNull] AqlParser.Group_clauseContext context);
        Result VisitGroup_by_items([NotNull] AqlParser.Group_by_itemsContext context);
        Result VisitFile_clause([NotNull] AqlParser.File_clauseContext context);
        Result VisitDml([NotNull] AqlParser.DmlContext context);
        Result VisitInsert([NotNull] AqlParser.InsertContext context);
        Result VisitInsert_source([NotNull] AqlParser.Insert_sourceContext context);
        Result VisitValues_clause([NotNull] AqlParser.Values_clauseContext context);
        Result VisitExpression([NotNull] AqlParser.ExpressionContext context);
        Result VisitConditional_or_expression([NotNull] AqlParser.Conditional_or_expressionContext context);
        Result VisitConditional_and_expression([NotNull] AqlParser.Conditional_and_expressionContext context);
        Result VisitEquality_expression([NotNull] AqlParser.Equality_expressionContext context);
        Result VisitIs_expression([NotNull] AqlParser.Is_expressionContext context);
        Result VisitRelational_expression([NotNull] AqlParser.Relational_expressionContext context);
        Result VisitIn_clause([NotNull] AqlParser.In_clauseContext context);
        Result VisitLike_expression([NotNull] AqlParser.Like_expressionContext context);
        Result VisitBetween_expression([NotNull] AqlParser.Between_expressionContext context);
        Result VisitAdditive_expression([NotNull] AqlParser.Additive_expressionContext context);
        Result VisitMultiplicative_expression([NotNull] AqlParser.Multiplicative_expressionContext context);
        Result VisitUnary_expression([NotNull] AqlParser.Unary_expressionContext context);
        Result VisitPrimary_expression([NotNull] AqlParser.Primary_expressionContext context);
        Result VisitMethod_args([NotNull] AqlParser.Method_argsContext context);
        Result VisitArgument_list([NotNull] AqlParser.Argument_listContext context);
        Result VisitIdentifier_list([NotNull] AqlParser.Identifier_listContext context);
        Result VisitArgument_value([NotNull] AqlParser.Argument_valueContext context);
        Result VisitIdentifier_expression([NotNull] AqlParser.Identifier_expressionContext context);
        Result VisitIdentifier2([NotNull] AqlParser.Identifier2Context context);
        Result VisitMember_access([NotNull] AqlParser.Member_accessContext context);
        Result VisitParenthesized_expression([NotNull] AqlParser.Parenthesized_expressionContext context);
        Result VisitLiteral([NotNull] AqlParser.LiteralContext context);
        Result VisitNull_literal([NotNull] AqlParser.Null_literalContext context);
        Result VisitBoolean_literal([NotNull] AqlParser.Boolean_literalContext context);
    }
}
