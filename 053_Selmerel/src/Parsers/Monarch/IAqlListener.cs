using System;
using Antlr4.Runtime.Misc;
using IParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;
using IToken = Antlr4.Runtime.IToken;

namespace Selmerel.Parsers.Monarch {
/// <summary>
/// This interface defines a complete listener for a parse tree produced by
/// <see cref="AqlParser"/>.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public interface IAqlListener : IParseTreeListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.prog"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterProg([NotNull] AqlParser.ProgContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.prog"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitProg([NotNull] AqlParser.ProgContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.query"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterQuery([NotNull] AqlParser.QueryContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.query"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitQuery([NotNull] AqlParser.QueryContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.select_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSelect_clause([NotNull] AqlParser.Select_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.select_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSelect_clause([NotNull] AqlParser.Select_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.top_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterTop_clause([NotNull] AqlParser.Top_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.top_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitTop_clause([NotNull] AqlParser.Top_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.skip_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSkip_clause([NotNull] AqlParser.Skip_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.skip_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSkip_clause([NotNull] AqlParser.Skip_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.select_items"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSelect_items([NotNull] AqlParser.Select_itemsContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.select_items"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSelect_items([NotNull] AqlParser.Select_itemsContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.select_item"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSelect_item([NotNull] AqlParser.Select_itemContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.select_item"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSelect_item([NotNull] AqlParser.Select_itemContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.from_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFrom_clause([NotNull] AqlParser.From_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.from_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFrom_clause([NotNull] AqlParser.From_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.where_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterWhere_clause([NotNull] AqlParser.Where_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.where_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitWhere_clause([NotNull] AqlParser.Where_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.order_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterOrder_clause([NotNull] AqlParser.Order_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.order_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitOrder_clause([NotNull] AqlParser.Order_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.order_by_items"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterOrder_by_items([NotNull] AqlParser.Order_by_itemsContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.order_by_items"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitOrder_by_items([NotNull] AqlParser.Order_by_itemsContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.order_by_item"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterOrder_by_item([NotNull] AqlParser.Order_by_itemContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.order_by_item"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitOrder_by_item([NotNull] AqlParser.Order_by_itemContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.group_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterGroup_clause([NotNull] AqlParser.Group_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.group_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitGroup_clause([NotNull] AqlParser.Group_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.group_by_items"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterGroup_by_items([NotNull] AqlParser.Group_by_itemsContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.group_by_items"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitGroup_by_items([NotNull] AqlParser.Group_by_itemsContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.file_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFile_clause([NotNull] AqlParser.File_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.file_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFile_clause([NotNull] AqlParser.File_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.dml"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterDml([NotNull] AqlParser.DmlContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.dml"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitDml([NotNull] AqlParser.DmlContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.insert"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterInsert([NotNull] AqlParser.InsertContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.insert"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitInsert([NotNull] AqlParser.InsertContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.insert_source"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterInsert_source([NotNull] AqlParser.Insert_sourceContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.insert_source"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitInsert_source([NotNull] AqlParser.Insert_sourceContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.values_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterValues_clause([NotNull] AqlParser.Values_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.values_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitValues_clause([NotNull] AqlParser.Values_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterExpression([NotNull] AqlParser.ExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitExpression([NotNull] AqlParser.ExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.conditional_or_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterConditional_or_expression([NotNull] AqlParser.Conditional_or_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.conditional_or_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitConditional_or_expression([NotNull] AqlParser.Conditional_or_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.conditional_and_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterConditional_and_expression([NotNull] AqlParser.Conditional_and_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.conditional_and_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitConditional_and_expression([NotNull] AqlParser.Conditional_and_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.equality_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterEquality_expression([NotNull] AqlParser.Equality_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.equality_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitEquality_expression([NotNull] AqlParser.Equality_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.is_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIs_expression([NotNull] AqlParser.Is_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.is_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIs_expression([NotNull] AqlParser.Is_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.relational_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterRelational_expression([NotNull] AqlParser.Relational_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.relational_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitRelational_expression([NotNull] AqlParser.Relational_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.in_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIn_clause([NotNull] AqlParser.In_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.in_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIn_clause([NotNull] AqlParser.In_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.like_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterLike_expression([NotNull] AqlParser.Like_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.like_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitLike_expression([NotNull] AqlParser.Like_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.between_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterBetween_expression([NotNull] AqlParser.Between_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.between_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitBetween_expression([NotNull] AqlParser.Between_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.additive_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterAdditive_expression([NotNull] AqlParser.Additive_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.additive_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitAdditive_expression([NotNull] AqlParser.Additive_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.multiplicative_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterMultiplicative_expression([NotNull] AqlParser.Multiplicative_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.multiplicative_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitMultiplicative_expression([NotNull] AqlParser.Multiplicative_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.unary_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterUnary_expression([NotNull] AqlParser.Unary_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.unary_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitUnary_expression([NotNull] AqlParser.Unary_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.primary_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterPrimary_expression([NotNull] AqlParser.Primary_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.primary_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitPrimary_expression([NotNull] AqlParser.Primary_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.method_args"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterMethod_args([NotNull] AqlParser.Method_argsContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.method_args"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitMethod_args([NotNull] AqlParser.Method_argsContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.argument_list"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterArgument_list([NotNull] AqlParser.Argument_listContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.argument_list"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitArgument_list([NotNull] AqlParser.Argument_listContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.identifier_list"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIdentifier_list([NotNull] AqlParser.Identifier_listContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.identifier_list"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIdentifier_list([NotNull] AqlParser.Identifier_listContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.argument_value"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterArgument_value([NotNull] AqlParser.Argument_valueContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.argument_value"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitArgument_value([NotNull] AqlParser.Argument_valueContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.identifier_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIdentifier_expression([NotNull] AqlParser.Identifier_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.identifier_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIdentifier_expression([NotNull] AqlParser.Identifier_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.identifier2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIdentifier2([NotNull] AqlParser.Identifier2Context context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.identifier2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIdentifier2([NotNull] AqlParser.Identifier2Context context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.member_access"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterMember_access([NotNull] AqlParser.Member_accessContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.member_access"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitMember_access([NotNull] AqlParser.Member_accessContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.parenthesized_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterParenthesized_expression([NotNull] AqlParser.Parenthesized_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.parenthesized_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitParenthesized_expression([NotNull] AqlParser.Parenthesized_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.literal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterLiteral([NotNull] AqlParser.LiteralContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.literal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitLiteral([NotNull] AqlParser.LiteralContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.null_literal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterNull_literal([NotNull] AqlParser.Null_literalContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.null_literal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitNull_literal([NotNull] AqlParser.Null_literalContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.boolean_literal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterBoolean_literal([NotNull] AqlParser.Boolean_literalContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.boolean_literal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitBoolean_literal([NotNull] AqlParser.Boolean_literalContext context);
}
}
