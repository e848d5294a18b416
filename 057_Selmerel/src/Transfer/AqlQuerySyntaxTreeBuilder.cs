/*
 * Walks a parsed AQL query and fills an AqlQueryContext with its select elements, order elements
 * and where condition, and records in that context every object path the query touches. Build
 * takes the given query or parses and type-checks the text, installs an accumulator that reports
 * paths to the context, then visits the query, so the Select, Where, OrderItem and GroupByItem
 * overrides all write into the same shared context.
 */
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer;

[DebuggerDisplay("{GetType().Name} {QueryContext?.OqlText}")]
internal class AqlQuerySyntaxTreeBuilder : AqlVisitorBase
{
	private readonly AqlQuery        AqlQuery;
	private readonly AqlQueryContext QueryContext;

	public AqlQuerySyntaxTreeBuilder(DataModelInfo model, string oqlText) : base(model)
	{
		QueryContext = new AqlQueryContext(model) { OqlText = oqlText };
	}
	
	public AqlQuerySyntaxTreeBuilder(DataModelInfo model, AqlQuery query) : base(model)
	{
		AqlQuery = query;
		QueryContext = new AqlQueryContext(model);
	}

	private AeVisitorBase _expressionVisitor;
	public override AeVisitorBase ExpressionVisitor => _expressionVisitor;

	public AqlQueryContext Build()
	{
		// A query passed to the constructor is used as is; otherwise the stored text is parsed and
		// type-checked against the model.
		QueryContext.Query = AqlQuery ?? LangProcessor.BuildAndTypeCheckQuery(QueryContext.OqlText, QueryContext.ModelInfo);
		// Must be assigned before Accept, because the Where, OrderItem and GroupByItem overrides
		// visit through ExpressionVisitor.
		_expressionVisitor           = new AqlElementsUsedAccumulator(QueryContext.AddElementUsed);
		QueryContext.Query.Accept(this);
		return QueryContext;
	}

	public override void Select(AqlSelect oqlSelect)
	{
		var index = 0;
		foreach (AqlSelectItem selectItem in oqlSelect.Items)
		{
			AddSelectElement(selectItem, index++);
		}
	}

	private void AddSelectElement(AqlSelectItem selectItem, int index)
	{
		var element = CreateElement(selectItem.Expression);
		element.IndexInSelect = index;

		// Falls back to the last node of the path, then to the position, so a third unnamed
		// computed item becomes Value_2.
		element.Alias = selectItem.Alias ?? element?.Path?.GetLastNode('.') ?? $"Value_{index}";
		// Computed elements get their metadata rebuilt here because CreateElement named it from
		// Alias before Alias was assigned.
		if (element.Expresion != null)
			element.MetaElement = new MetaElement
			{
				Name = element.Alias,
				DataType = element.MetaElement.DataType
			};
		QueryContext.SelectElements.Add(element);
	}

	private AqlElement CreateElement(AeExpression expression)
	{
		var element = new AqlElement();
		if (expression is AeIdentifier or AeMemberAccess)
		{
			element.Path = expression.Path.ToString();
			element.MetaElement = expression.Path.MetaElement;
			element.ExpressionPaths = [expression.Path];
		}
		else
		{
			element.ExpressionPaths = GetDependencies(expression);
			element.Expresion       = expression;
			element.MetaElement     = new MetaElement
			{
				Name = element.Alias,
				DataType = expression.DataType
			};
		}

		// Each dependency goes to the context, where AddIfNotPresent skips a path the visitor
		// already reported.
		element.ExpressionPaths.ForEach(QueryContext.AddElementUsed);
		return element;
	}
	
	
	private void AddOrderElement(AqlOrderItem item)
	{
		var element = CreateElement(item.Expression);
		
		element.SortOrder = item.IsDescending
			? SortOrder.Descending
			: SortOrder.Ascending;

		QueryContext.OrderElements.Add(element);
	}

	private static ObjectPath[] GetDependencies(AeExpression selectExpression)
	{
		return DependencyGenerator.GetDependencies(selectExpression);
	}

	public override void Where(AqlWhere @where)
	{
		QueryContext.WhereCondition = where.Condition;
		where.Condition.Accept(ExpressionVisitor);
	}

	public override void OrderItem(AqlOrderItem orderItem)
	{
		orderItem.Expression.Accept(ExpressionVisitor);
		AddOrderElement(orderItem);
	}

	public override void GroupByItem(AqlGroupByItem groupByItem)
	{
		groupByItem.Expression.Accept(ExpressionVisitor);
	}
}
