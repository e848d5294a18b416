using System;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using IToken = Antlr4.Runtime.IToken;

namespace Selmerel.Parsers.Monarch {
/// <summary>
/// This interface defines a complete generic visitor for a parse tree produced
/// by <see cref="AqlQueryParser"/>.
/// </summary>
/// <typeparam name="Result">The return type of the visit operation.</typeparam>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public interface IAqlQueryVisitor<Result> : IParseTreeVisitor<Result> {
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.prog"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitProg([NotNull] AqlQueryParser.ProgContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.query"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitQuery([NotNull] AqlQueryParser.QueryContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.select_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSelect_clause([NotNull] AqlQueryParser.Select_clauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.top_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTop_clause([NotNull] AqlQueryParser.Top_clauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.skip_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSkip_clause([NotNull] AqlQueryParser.Skip_clauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.select_items"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSelect_items([NotNull] AqlQueryParser.Select_itemsContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.select_item"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSelect_item([NotNull] AqlQueryParser.Select_itemContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.from_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFrom_clause([NotNull] AqlQueryParser.From_clauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.where_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitWhere_clause([NotNull] AqlQueryParser.Where_clauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.order_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitOrder_clause([NotNull] AqlQueryParser.Order_clauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.order_by_items"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitOrder_by_items([NotNull] AqlQueryParser.Order_by_itemsContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.order_by_item"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitOrder_by_item([NotNull] AqlQueryParser.Order_by_itemContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.group_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitGroup_clause([NotNull] AqlQueryParser.Group_clauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.group_by_items"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitGroup_by_items([NotNull] AqlQueryParser.Group_by_itemsContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.file_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFile_clause([NotNull] AqlQueryParser.File_clauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.dml"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitDml([NotNull] AqlQueryParser.DmlContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.insert"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitInsert([NotNull] AqlQueryParser.InsertContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.insert_source"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitInsert_source([NotNull] AqlQueryParser.Insert_sourceContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.values_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitValues_clause([NotNull] AqlQueryParser.Values_clauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitExpression([NotNull] AqlQueryParser.ExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.conditional_or_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitConditional_or_expression([NotNull] AqlQueryParser.Conditional_or_expressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.conditional_and_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitConditional_and_expression([NotNull] AqlQueryParser.Conditional_and_expressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.equality_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitEquality_expression([NotNull] AqlQueryParser.Equality_expressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.is_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIs_expression([NotNull] AqlQueryParser.Is_expressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.relational_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitRelational_expression([NotNull] AqlQueryParser.Relational_expressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.in_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIn_clause([NotNull] AqlQueryParser.In_clauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.like_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLike_expression([NotNull] AqlQueryParser.Like_expressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.between_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBetween_expression([NotNull] AqlQueryParser.Between_expressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.additive_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAdditive_expression([NotNull] AqlQueryParser.Additive_expressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.multiplicative_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitMultiplicative_expression([NotNull] AqlQueryParser.Multiplicative_expressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.unary_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitUnary_expression([NotNull] AqlQueryParser.Unary_expressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.primary_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPrimary_expression([NotNull] AqlQueryParser.Primary_expressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.method_args"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitMethod_args([NotNull] AqlQueryParser.Method_argsContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.argument_list"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitArgument_list([NotNull] AqlQueryParser.Argument_listContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.identifier_list"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIdentifier_list([NotNull] AqlQueryParser.Identifier_listContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.argument_value"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitArgument_value([NotNull] AqlQueryParser.Argument_valueContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.identifier_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIdentifier_expression([NotNull] AqlQueryParser.Identifier_expressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.identifier2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIdentifier2([NotNull] AqlQueryParser.Identifier2Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.member_access"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitMember_access([NotNull] AqlQueryParser.Member_accessContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.parenthesized_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitParenthesized_expression([NotNull] AqlQueryParser.Parenthesized_expressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.literal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLiteral([NotNull] AqlQueryParser.LiteralContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.null_literal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitNull_literal([NotNull] AqlQueryParser.Null_literalContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="AqlQueryParser.boolean_literal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBoolean_literal([NotNull] AqlQueryParser.Boolean_literalContext context);
}
}
