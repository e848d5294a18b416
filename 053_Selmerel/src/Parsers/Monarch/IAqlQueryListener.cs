using System;
using Antlr4.Runtime.Misc;
using IParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;
using IToken = Antlr4.Runtime.IToken;

namespace Selmerel.Parsers.Monarch {
/// <summary>
/// This interface defines a complete listener for a parse tree produced by
/// <see cref="AqlQueryParser"/>.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public interface IAqlQueryListener : IParseTreeListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.prog"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterProg([NotNull] AqlQueryParser.ProgContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.prog"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitProg([NotNull] AqlQueryParser.ProgContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.query"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterQuery([NotNull] AqlQueryParser.QueryContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.query"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitQuery([NotNull] AqlQueryParser.QueryContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.select_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSelect_clause([NotNull] AqlQueryParser.Select_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.select_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSelect_clause([NotNull] AqlQueryParser.Select_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.top_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterTop_clause([NotNull] AqlQueryParser.Top_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.top_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitTop_clause([NotNull] AqlQueryParser.Top_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.skip_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSkip_clause([NotNull] AqlQueryParser.Skip_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.skip_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSkip_clause([NotNull] AqlQueryParser.Skip_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.select_items"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSelect_items([NotNull] AqlQueryParser.Select_itemsContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.select_items"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSelect_items([NotNull] AqlQueryParser.Select_itemsContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.select_item"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSelect_item([NotNull] AqlQueryParser.Select_itemContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.select_item"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSelect_item([NotNull] AqlQueryParser.Select_itemContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.from_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFrom_clause([NotNull] AqlQueryParser.From_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.from_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFrom_clause([NotNull] AqlQueryParser.From_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.where_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterWhere_clause([NotNull] AqlQueryParser.Where_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.where_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitWhere_clause([NotNull] AqlQueryParser.Where_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.order_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterOrder_clause([NotNull] AqlQueryParser.Order_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.order_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitOrder_clause([NotNull] AqlQueryParser.Order_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.order_by_items"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterOrder_by_items([NotNull] AqlQueryParser.Order_by_itemsContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.order_by_items"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitOrder_by_items([NotNull] AqlQueryParser.Order_by_itemsContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.order_by_item"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterOrder_by_item([NotNull] AqlQueryParser.Order_by_itemContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.order_by_item"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitOrder_by_item([NotNull] AqlQueryParser.Order_by_itemContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.group_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterGroup_clause([NotNull] AqlQueryParser.Group_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.group_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitGroup_clause([NotNull] AqlQueryParser.Group_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.group_by_items"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterGroup_by_items([NotNull] AqlQueryParser.Group_by_itemsContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.group_by_items"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitGroup_by_items([NotNull] AqlQueryParser.Group_by_itemsContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.file_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFile_clause([NotNull] AqlQueryParser.File_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.file_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFile_clause([NotNull] AqlQueryParser.File_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.dml"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterDml([NotNull] AqlQueryParser.DmlContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.dml"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitDml([NotNull] AqlQueryParser.DmlContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.insert"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterInsert([NotNull] AqlQueryParser.InsertContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.insert"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitInsert([NotNull] AqlQueryParser.InsertContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.insert_source"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterInsert_source([NotNull] AqlQueryParser.Insert_sourceContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.insert_source"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitInsert_source([NotNull] AqlQueryParser.Insert_sourceContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.values_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterValues_clause([NotNull] AqlQueryParser.Values_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.values_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitValues_clause([NotNull] AqlQueryParser.Values_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterExpression([NotNull] AqlQueryParser.ExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitExpression([NotNull] AqlQueryParser.ExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.conditional_or_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterConditional_or_expression([NotNull] AqlQueryParser.Conditional_or_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.conditional_or_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitConditional_or_expression([NotNull] AqlQueryParser.Conditional_or_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.conditional_and_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterConditional_and_expression([NotNull] AqlQueryParser.Conditional_and_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.conditional_and_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitConditional_and_expression([NotNull] AqlQueryParser.Conditional_and_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.equality_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterEquality_expression([NotNull] AqlQueryParser.Equality_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.equality_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitEquality_expression([NotNull] AqlQueryParser.Equality_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.is_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIs_expression([NotNull] AqlQueryParser.Is_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.is_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIs_expression([NotNull] AqlQueryParser.Is_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.relational_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterRelational_expression([NotNull] AqlQueryParser.Relational_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.relational_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitRelational_expression([NotNull] AqlQueryParser.Relational_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.in_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIn_clause([NotNull] AqlQueryParser.In_clauseContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.in_clause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIn_clause([NotNull] AqlQueryParser.In_clauseContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.like_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterLike_expression([NotNull] AqlQueryParser.Like_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.like_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitLike_expression([NotNull] AqlQueryParser.Like_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.between_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterBetween_expression([NotNull] AqlQueryParser.Between_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.between_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitBetween_expression([NotNull] AqlQueryParser.Between_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.additive_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterAdditive_expression([NotNull] AqlQueryParser.Additive_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.additive_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitAdditive_expression([NotNull] AqlQueryParser.Additive_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.multiplicative_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterMultiplicative_expression([NotNull] AqlQueryParser.Multiplicative_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.multiplicative_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitMultiplicative_expression([NotNull] AqlQueryParser.Multiplicative_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.unary_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterUnary_expression([NotNull] AqlQueryParser.Unary_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.unary_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitUnary_expression([NotNull] AqlQueryParser.Unary_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.primary_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterPrimary_expression([NotNull] AqlQueryParser.Primary_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.primary_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitPrimary_expression([NotNull] AqlQueryParser.Primary_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.method_args"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterMethod_args([NotNull] AqlQueryParser.Method_argsContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.method_args"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitMethod_args([NotNull] AqlQueryParser.Method_argsContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.argument_list"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterArgument_list([NotNull] AqlQueryParser.Argument_listContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.argument_list"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitArgument_list([NotNull] AqlQueryParser.Argument_listContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.identifier_list"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIdentifier_list([NotNull] AqlQueryParser.Identifier_listContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.identifier_list"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIdentifier_list([NotNull] AqlQueryParser.Identifier_listContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.argument_value"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterArgument_value([NotNull] AqlQueryParser.Argument_valueContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.argument_value"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitArgument_value([NotNull] AqlQueryParser.Argument_valueContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.identifier_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIdentifier_expression([NotNull] AqlQueryParser.Identifier_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.identifier_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIdentifier_expression([NotNull] AqlQueryParser.Identifier_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.identifier2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIdentifier2([NotNull] AqlQueryParser.Identifier2Context context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.identifier2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIdentifier2([NotNull] AqlQueryParser.Identifier2Context context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.member_access"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterMember_access([NotNull] AqlQueryParser.Member_accessContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.member_access"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitMember_access([NotNull] AqlQueryParser.Member_accessContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.parenthesized_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterParenthesized_expression([NotNull] AqlQueryParser.Parenthesized_expressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.parenthesized_expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitParenthesized_expression([NotNull] AqlQueryParser.Parenthesized_expressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.literal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterLiteral([NotNull] AqlQueryParser.LiteralContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.literal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitLiteral([NotNull] AqlQueryParser.LiteralContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.null_literal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterNull_literal([NotNull] AqlQueryParser.Null_literalContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.null_literal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitNull_literal([NotNull] AqlQueryParser.Null_literalContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.boolean_literal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterBoolean_literal([NotNull] AqlQueryParser.Boolean_literalContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.boolean_literal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitBoolean_literal([NotNull] AqlQueryParser.Boolean_literalContext context);
}
}
