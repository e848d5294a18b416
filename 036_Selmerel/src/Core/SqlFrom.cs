/*
 * Describes a FROM source: a table, derived table or other node in Table, an optional sample and
 * extra tables; SqlUsing adds join keys for a USING clause.
 */
namespace Selmerel.Core;

[Serializable]
public class SqlFrom : SqlBase
{
    public SqlFrom()
    {
    }

    public SqlFrom(SqlDerivedTable table)
    {
        Table = table;
    }

    public SqlFrom(TableInfo tableInfo, string? alias = null)
    {
        Table = new SqlTable(tableInfo, null)
        {
	        Alias = alias
        };
    }

    public SqlFrom(string alias, string tableName, string? schema = null)
    {
        Table = new SqlTable
        {
            Alias = alias,
            Name = tableName,
            Schema = schema
        };
    }

    public SqlBase Table { get; set; }

    public SqlSample? Sample { get; set; }

    public List<SqlBase> AdditionalTables = [];

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.From(this);
    }

    public void AddHints(params string[] hints)
    {
	    (Table as SqlTable)?.AddHints(hints);
    }
}

[Serializable]
public class SqlUsing : SqlFrom
{

    public SqlJoinKeyList UsingKeys = [];
    internal override void Accept(SqlVisitorBase visitor)
    {
        // Dispatches to Using rather than From, so the visitor handles this node through its own
        // method.
        visitor.Using(this);
    }
}
