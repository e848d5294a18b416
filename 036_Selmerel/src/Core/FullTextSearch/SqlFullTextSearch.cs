/*
 * Represents a full-text search node that pairs an indexed column with a search string. Visiting
 * it calls the visitor's Search method. The parameterless form holds a new SqlColumn and an empty
 * string.
 */
namespace Selmerel.Core.FullTextSearch;

public class SqlFullTextSearch : SqlExpression
{
    public SqlColumn IndexedSqlColumn { get; }

    public string SearchString { get; }

    public SqlFullTextSearch()
    {
        IndexedSqlColumn = new SqlColumn();
        SearchString = string.Empty;
    }

    public SqlFullTextSearch(SqlColumn indexedSqlColumn, string searchString)
    {
        IndexedSqlColumn = indexedSqlColumn;
        SearchString = searchString;
    }

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.Search(this);
    }
}
