/*
 * Holds query-building state for a REST view and assembles OData query strings.
 * QueryBuilder.BuildQuery writes $select, $orderby, $expand and $filter in that fixed order, joins
 * the sections with '&' and skips any empty list. The classes above it only carry values and do no
 * work.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;


namespace Selmerel.Transfer.Rest;

public class ODataQueryBuilder
{
    public BaseLayout InitialLayout { get; set; }
    public AObject IntialResponseBody { get; set; }
    public List<ODataFilters> ODataFilters { get; set; }
    public string SortBy { get; set; }
    public string SortByOrder { get; set; }
    public string ThenBy { get; set; }
    public string ThenByOrder { get; set; }
    public List<NodeDetails> NodeDetails { get; set; }
    public object treeView;
}

public class NodeDetails
{
    public string Name { get; set; }
    public string ParentName { get; set; }
    public bool IsChecked { get; set; }
}

public class ODataFilters
{
    public string StartGroup { get; set; }
    public string AttributeName { get; set; }
    public string Value { get; set; }
    public string Filter { get; set; }
    public string EndGroup { get; set; }

    public string LogicalOperator { get; set; }
}

public static class QueryBuilder
{
    /// <summary>
    /// Each list must be non-null because Count is read without a check. Example: Select [Id,
    /// Name], OrderBy [Name desc], Expand [Items] and an empty Filter give
    /// $select=Id,Name&amp;$orderby=Name desc&amp;$expand=Items, while all-empty lists give an
    /// empty string. No leading '?' and no URL encoding are added.
    /// </summary>
    public static string BuildQuery(List<string> Select, List<string> OrderBy, List<string> Filter, List<string> Expand)
    {
        StringBuilder query = new StringBuilder();

        if (Select.Count > 0)
        {
            query.Append("$select=");
            for (var i = 0; i < Select.Count; i++)
            {
                if (i == Select.Count - 1)
                {
                    query.Append(Select[i]);
                }
                else
                {
                    query.Append(Select[i]);
                    query.Append(",");
                }
            }
        }

        if (OrderBy.Count > 0)
        {
            // The '&' goes in only when an earlier section wrote something, so the first non-empty
            // section never starts with one.
            if (query.Length > 0)
                query.Append("&");
            query.Append("$orderby=");
            for (var i = 0; i < OrderBy.Count; i++)
            {
                if (i == OrderBy.Count - 1)
                {
                    query.Append(OrderBy[i]);
                }
                else
                {
                    query.Append(OrderBy[i]);
                    query.Append(",");
                }
            }
        }
        
        if (Expand.Count > 0)
        {
            if (query.Length > 0)
                query.Append("&");
            query.Append("$expand=");
            for (var i = 0; i < Expand.Count; i++)
            {
                if (i == Expand.Count - 1)
                {
                    query.Append(Expand[i]);
                }
                else
                {
                    query.Append(Expand[i]);
                    query.Append(",");
                }
            }
        }

        if (Filter.Count > 0)
        {
            if (query.Length > 0)
                query.Append("&");
            query.Append("$filter=");
            // Filter parts are concatenated with no separator, so callers must put spaces,
            // operators and parentheses inside the items themselves.
            for (var i = 0; i < Filter.Count; i++)
            {
                query.Append(Filter[i]);
            }
        }

        return query.ToString();
    }
}
