namespace Selmerel.Parsers.Monarch
{

using Antlr4.Runtime.Misc;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
using IToken = Antlr4.Runtime.IToken;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

/// <summary>
/// This class provides an empty implementation of <see cref="IAqlListener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public class AqlBaseListener : IAqlListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.prog"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterProg([NotNull] AqlParser.ProgContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.prog"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitProg([NotNull] AqlParser.ProgContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.query"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterQuery([NotNull] AqlParser.QueryContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.query"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitQuery([NotNull] AqlParser.QueryContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.select_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSelect_clause([NotNull] AqlParser.Select_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.select_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSelect_clause([NotNull] AqlParser.Select_clauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.top_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTop_clause([NotNull] AqlParser.Top_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.top_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTop_clause([NotNull] AqlParser.Top_clauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.skip_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSkip_clause([NotNull] AqlParser.Skip_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.skip_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSkip_clause([NotNull] AqlParser.Skip_clauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.select_items"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSelect_items([NotNull] AqlParser.Select_itemsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.select_items"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSelect_items([NotNull] AqlParser.Select_itemsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.select_item"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSelect_item([NotNull] AqlParser.Select_itemContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.select_item"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSelect_item([NotNull] AqlParser.Select_itemContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.from_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFrom_clause([NotNull] AqlParser.From_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.from_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFrom_clause([NotNull] AqlParser.From_clauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.where_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterWhere_clause([NotNull] AqlParser.Where_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.where_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitWhere_clause([NotNull] AqlParser.Where_clauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.order_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOrder_clause([NotNull] AqlParser.Order_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.order_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOrder_clause([NotNull] AqlParser.Order_clauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.order_by_items"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOrder_by_items([NotNull] AqlParser.Order_by_itemsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.order_by_items"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOrder_by_items([NotNull] AqlParser.Order_by_itemsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.order_by_item"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOrder_by_item([NotNull] AqlParser.Order_by_itemContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.order_by_item"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOrder_by_item([NotNull] AqlParser.Order_by_itemContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.group_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterGroup_clause([NotNull] AqlParser.Group_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.group_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitGroup_clause([NotNull] AqlParser.Group_clauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.group_by_items"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterGroup_by_items([NotNull] AqlParser.Group_by_itemsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.group_by_items"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitGroup_by_items([NotNull] AqlParser.Group_by_itemsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.file_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFile_clause([NotNull] AqlParser.File_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.file_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFile_clause([NotNull] AqlParser.File_clauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.dml"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDml([NotNull] AqlParser.DmlContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.dml"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDml([NotNull] AqlParser.DmlContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.insert"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInsert([NotNull] AqlParser.InsertContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.insert"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInsert([NotNull] AqlParser.InsertContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.insert_source"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInsert_source([NotNull] AqlParser.Insert_sourceContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.insert_source"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInsert_source([NotNull] AqlParser.Insert_sourceContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.values_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterValues_clause([NotNull] AqlParser.Values_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.values_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitValues_clause([NotNull] AqlParser.Values_clauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpression([NotNull] AqlParser.ExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpression([NotNull] AqlParser.ExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.conditional_or_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConditional_or_expression([NotNull] AqlParser.Conditional_or_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.conditional_or_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConditional_or_expression([NotNull] AqlParser.Conditional_or_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.conditional_and_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConditional_and_expression([NotNull] AqlParser.Conditional_and_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.conditional_and_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConditional_and_expression([NotNull] AqlParser.Conditional_and_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.equality_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEquality_expression([NotNull] AqlParser.Equality_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.equality_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEquality_expression([NotNull] AqlParser.Equality_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.is_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIs_expression([NotNull] AqlParser.Is_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.is_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIs_expression([NotNull] AqlParser.Is_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.relational_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRelational_expression([NotNull] AqlParser.Relational_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.relational_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRelational_expression([NotNull] AqlParser.Relational_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.in_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIn_clause([NotNull] AqlParser.In_clauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.in_clause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIn_clause([NotNull] AqlParser.In_clauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.like_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLike_expression([NotNull] AqlParser.Like_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.like_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLike_expression([NotNull] AqlParser.Like_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.between_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBetween_expression([NotNull] AqlParser.Between_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.between_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBetween_expression([NotNull] AqlParser.Between_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.additive_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAdditive_expression([NotNull] AqlParser.Additive_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.additive_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAdditive_expression([NotNull] AqlParser.Additive_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.multiplicative_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMultiplicative_expression([NotNull] AqlParser.Multiplicative_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.multiplicative_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMultiplicative_expression([NotNull] AqlParser.Multiplicative_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.unary_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnary_expression([NotNull] AqlParser.Unary_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.unary_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnary_expression([NotNull] AqlParser.Unary_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.primary_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPrimary_expression([NotNull] AqlParser.Primary_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.primary_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPrimary_expression([NotNull] AqlParser.Primary_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.method_args"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMethod_args([NotNull] AqlParser.Method_argsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.method_args"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMethod_args([NotNull] AqlParser.Method_argsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.argument_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArgument_list([NotNull] AqlParser.Argument_listContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.argument_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArgument_list([NotNull] AqlParser.Argument_listContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.identifier_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIdentifier_list([NotNull] AqlParser.Identifier_listContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.identifier_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIdentifier_list([NotNull] AqlParser.Identifier_listContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.argument_value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArgument_value([NotNull] AqlParser.Argument_valueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.argument_value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArgument_value([NotNull] AqlParser.Argument_valueContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.identifier_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIdentifier_expression([NotNull] AqlParser.Identifier_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.identifier_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIdentifier_expression([NotNull] AqlParser.Identifier_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.identifier2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIdentifier2([NotNull] AqlParser.Identifier2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.identifier2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIdentifier2([NotNull] AqlParser.Identifier2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.member_access"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMember_access([NotNull] AqlParser.Member_accessContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.member_access"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMember_access([NotNull] AqlParser.Member_accessContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.parenthesized_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParenthesized_expression([NotNull] AqlParser.Parenthesized_expressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.parenthesized_expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParenthesized_expression([NotNull] AqlParser.Parenthesized_expressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLiteral([NotNull] AqlParser.LiteralContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLiteral([NotNull] AqlParser.LiteralContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.null_literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNull_literal([NotNull] AqlParser.Null_literalContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.null_literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNull_literal([NotNull] AqlParser.Null_literalContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="AqlParser.boolean_literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBoolean_literal([NotNull] AqlParser.Boolean_literalContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="AqlParser.boolean_literal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBoolean_literal([NotNull] AqlParser.Boolean_literalContext context) { }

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
