using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using System;
using System.CodeDom.Compiler;

namespace Selmerel.Parsers.Monarch {
/// <summary>
/// This class provides an empty implementation of <see cref="IAqlQueryListener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[GeneratedCode("ANTLR", "4.6.6")]
[CLSCompliant(false)]
public class AqlQueryBaseListener : IAqlQueryListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.prog"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterProg([NotNull] AqlQueryParser.ProgContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.prog"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitProg([NotNull] AqlQueryParser.ProgContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.query"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterQuery([NotNull] AqlQueryParser.QueryContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.query"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitQuery([NotNull] AqlQueryParser.QueryContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.select_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSelect_clause([NotNull] AqlQueryParser.Select_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.select_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSelect_clause([NotNull] AqlQueryParser.Select_clauseContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.top_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTop_clause([NotNull] AqlQueryParser.Top_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.top_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTop_clause([NotNull] AqlQueryParser.Top_clauseContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.skip_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSkip_clause([NotNull] AqlQueryParser.Skip_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.skip_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSkip_clause([NotNull] AqlQueryParser.Skip_clauseContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.select_items"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSelect_items([NotNull] AqlQueryParser.Select_itemsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.select_items"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSelect_items([NotNull] AqlQueryParser.Select_itemsContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.select_item"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSelect_item([NotNull] AqlQueryParser.Select_itemContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.select_item"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSelect_item([NotNull] AqlQueryParser.Select_itemContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.from_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFrom_clause([NotNull] AqlQueryParser.From_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.from_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFrom_clause([NotNull] AqlQueryParser.From_clauseContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.where_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterWhere_clause([NotNull] AqlQueryParser.Where_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.where_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitWhere_clause([NotNull] AqlQueryParser.Where_clauseContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.order_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOrder_clause([NotNull] AqlQueryParser.Order_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.order_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOrder_clause([NotNull] AqlQueryParser.Order_clauseContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.order_by_items"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOrder_by_items([NotNull] AqlQueryParser.Order_by_itemsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.order_by_items"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOrder_by_items([NotNull] AqlQueryParser.Order_by_itemsContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.order_by_item"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOrder_by_item([NotNull] AqlQueryParser.Order_by_itemContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.order_by_item"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOrder_by_item([NotNull] AqlQueryParser.Order_by_itemContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.group_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterGroup_clause([NotNull] AqlQueryParser.Group_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.group_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitGroup_clause([NotNull] AqlQueryParser.Group_clauseContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.group_by_items"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterGroup_by_items([NotNull] AqlQueryParser.Group_by_itemsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.group_by_items"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitGroup_by_items([NotNull] AqlQueryParser.Group_by_itemsContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.file_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFile_clause([NotNull] AqlQueryParser.File_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.file_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFile_clause([NotNull] AqlQueryParser.File_clauseContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.dml"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDml([NotNull] AqlQueryParser.DmlContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.dml"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDml([NotNull] AqlQueryParser.DmlContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.insert"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInsert([NotNull] AqlQueryParser.InsertContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.insert"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInsert([NotNull] AqlQueryParser.InsertContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.insert_source"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInsert_source([NotNull] AqlQueryParser.Insert_sourceContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.insert_source"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInsert_source([NotNull] AqlQueryParser.Insert_sourceContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.values_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterValues_clause([NotNull] AqlQueryParser.Values_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.values_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitValues_clause([NotNull] AqlQueryParser.Values_clauseContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpression([NotNull] AqlQueryParser.ExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpression([NotNull] AqlQueryParser.ExpressionContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.conditional_or_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConditional_or_expression([NotNull] AqlQueryParser.Conditional_or_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.conditional_or_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConditional_or_expression([NotNull] AqlQueryParser.Conditional_or_expressionContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.conditional_and_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConditional_and_expression([NotNull] AqlQueryParser.Conditional_and_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.conditional_and_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConditional_and_expression([NotNull] AqlQueryParser.Conditional_and_expressionContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.equality_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEquality_expression([NotNull] AqlQueryParser.Equality_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.equality_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEquality_expression([NotNull] AqlQueryParser.Equality_expressionContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.is_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIs_expression([NotNull] AqlQueryParser.Is_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.is_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIs_expression([NotNull] AqlQueryParser.Is_expressionContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.relational_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRelational_expression([NotNull] AqlQueryParser.Relational_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.relational_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRelational_expression([NotNull] AqlQueryParser.Relational_expressionContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.in_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIn_clause([NotNull] AqlQueryParser.In_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.in_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIn_clause([NotNull] AqlQueryParser.In_clauseContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.like_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLike_expression([NotNull] AqlQueryParser.Like_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.like_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLike_expression([NotNull] AqlQueryParser.Like_expressionContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.between_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBetween_expression([NotNull] AqlQueryParser.Between_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.between_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBetween_expression([NotNull] AqlQueryParser.Between_expressionContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.additive_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAdditive_expression([NotNull] AqlQueryParser.Additive_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.additive_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAdditive_expression([NotNull] AqlQueryParser.Additive_expressionContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.multiplicative_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMultiplicative_expression([NotNull] AqlQueryParser.Multiplicative_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.multiplicative_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMultiplicative_expression([NotNull] AqlQueryParser.Multiplicative_expressionContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.unary_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnary_expression([NotNull] AqlQueryParser.Unary_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.unary_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnary_expression([NotNull] AqlQueryParser.Unary_expressionContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.primary_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPrimary_expression([NotNull] AqlQueryParser.Primary_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.primary_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPrimary_expression([NotNull] AqlQueryParser.Primary_expressionContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.method_args"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMethod_args([NotNull] AqlQueryParser.Method_argsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.method_args"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMethod_args([NotNull] AqlQueryParser.Method_argsContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.argument_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArgument_list([NotNull] AqlQueryParser.Argument_listContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.argument_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArgument_list([NotNull] AqlQueryParser.Argument_listContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.identifier_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIdentifier_list([NotNull] AqlQueryParser.Identifier_listContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.identifier_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIdentifier_list([NotNull] AqlQueryParser.Identifier_listContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.argument_value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArgument_value([NotNull] AqlQueryParser.Argument_valueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.argument_value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArgument_value([NotNull] AqlQueryParser.Argument_valueContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.identifier_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIdentifier_expression([NotNull] AqlQueryParser.Identifier_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.identifier_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIdentifier_expression([NotNull] AqlQueryParser.Identifier_expressionContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.identifier2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIdentifier2([NotNull] AqlQueryParser.Identifier2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.identifier2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIdentifier2([NotNull] AqlQueryParser.Identifier2Context context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.member_access"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMember_access([NotNull] AqlQueryParser.Member_accessContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.member_access"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMember_access([NotNull] AqlQueryParser.Member_accessContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.parenthesized_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParenthesized_expression([NotNull] AqlQueryParser.Parenthesized_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.parenthesized_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParenthesized_expression([NotNull] AqlQueryParser.Parenthesized_expressionContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLiteral([NotNull] AqlQueryParser.LiteralContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLiteral([NotNull] AqlQueryParser.LiteralContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.null_literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNull_literal([NotNull] AqlQueryParser.Null_literalContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.null_literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNull_literal([NotNull] AqlQueryParser.Null_literalContext context) { }

	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlQueryParser.boolean_literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBoolean_literal([NotNull] AqlQueryParser.Boolean_literalContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlQueryParser.boolean_literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBoolean_literal([NotNull] AqlQueryParser.Boolean_literalContext context) { }

	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
} // namespace Selmerel.Parsers.Monarch
