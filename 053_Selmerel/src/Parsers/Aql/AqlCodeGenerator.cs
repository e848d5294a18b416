/*
 * Renders an AqlQuery as query text by appending clauses to one StringBuilder. The order is SELECT
 * and FROM, then WHERE, GROUP BY, ORDER BY and SKIP when present. Generate calls the clause
 * methods directly, not through the query's Accept. ExpressionVisitor is a no-op, so item
 * expressions are read as text and not walked. The builder is a field that is never cleared, so a
 * second Generate call on one instance returns the earlier text followed by the new text.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

public class AqlCodeGenerator : AqlVisitorBase
{
	private readonly StringBuilder Builder = new StringBuilder();

	public AqlCodeGenerator(IQueryMetaProvider model) : base(model)
	{
		
	}

	public string Generate(AqlQuery query)
	{
		Select(query.Select);
		From(query.From);

		if (query.Where != null)
			Where(query.Where);

		if (query.GroupBy != null)
			GroupBy(query.GroupBy);

		if (query.OrderBy != null)
			OrderBy(query.OrderBy);

		if (query.Skip != null)
			Skip(query.Skip);

		return Builder.ToString();
	}

	public override AeVisitorBase ExpressionVisitor { get; } = new NullExpressionVisitor();

	public override void Select(AqlSelect select)
	{
		Builder.Append("SELECT ");
		if (select.IsDistinct)
			Builder.Append("DISTINCT ");

		// A Top of 0 is treated as no TOP at all.
		if (select.Top != null && select.Top.Value != 0)
			Builder.Append($" TOP {select.Top.Value} ");

		for (var i = 0; i < select.Items.Count; i++)
		{
			var item = select.Items[i];

			if (i != 0)
				Builder.Append(", ");
			// A newline follows the separator before every third item. For example, items a, b, c,
			// d give "a, b, c, \nd".
			if (i != 0 && i % 3 == 0)
				Builder.Append("\n");

			// The item's own Accept chooses the visitor method that writes it, such as SelectItem
			// or SelectItemWildCard.
			item.Accept(this);
		}
	}

	public override void Top(AqlTop top)
	{
		Builder.Append($" TOP {top.Value}");
	}

	public override void Skip(AqlSkip skip)
	{
		Builder.Append($" SKIP {skip.Value}");
	}
	
	public override void SelectItemWildCard(AqlSelectItemWildCard item)
	{
		if (item.Prefix != null) Builder.Append($"{item.Prefix.ExpressionText}.");
		Builder.Append(item.Token);
	}

	public override void SelectItem(AqlSelectItem item)
	{
		// A null Expression appends nothing, but the alias is still written when set.
		Builder.Append(item.Expression?.Expression);
		if (item.Alias != null)
			Builder.Append($" {item.Alias}");
	}

	public override void From(AqlFrom from)
	{
		if (from.FromObject == null)
			return;
		
		Builder.Append($"\nFROM {from.FromObject.ExpressionText}");
	}

	public override void Where(AqlWhere where)
	{
		if (where.Condition == null)
			return;
		
		Builder.Append($"\nWHERE {where.Condition.Expression}");
	}

	public override void GroupBy(AqlGroupBy groupBy)
	{
		if (groupBy.Items.Count == 0)
			return;

		Builder.Append(" \nGROUP BY ");
		for (var i = 0; i < groupBy.Items.Count; i++)
		{
			var item = groupBy.Items[i];

			if (i != 0)
				Builder.Append(", ");

			// This appends the AeExpression object itself, so its text comes from the expression's
			// ToString.
			Builder.Append(item.Expression);
		}
	}

	public override void OrderBy(AqlOrderBy orderBy)
	{
		if (orderBy.Items.Count == 0)
			return;

		Builder.Append("\nORDER BY ");
		for (var i = 0; i < orderBy.Items.Count; i++)
		{
			if (i != 0)
				Builder.Append(", ");

			var item = orderBy.Items[i];
			OrderItem(item);
		}
	}

	public override void OrderItem(AqlOrderItem orderItem)
	{
		Builder.Append(orderItem.Expression.Expression);
		if (orderItem.IsDescending)
			Builder.Append(" DESC");
	}
}

/// <summary>
/// Expression visitor whose RunVisitor ignores every node. It is handed out as ExpressionVisitor so
/// that expression walks started by node Accept methods have no effect.
/// </summary>
internal class NullExpressionVisitor : AeVisitorBase
{
	protected override void RunVisitor(AlBase expr)
	{
		
	}
}
