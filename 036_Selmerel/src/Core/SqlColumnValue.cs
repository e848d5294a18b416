/*
 * Pairs a column with the value assigned to it in insert, update and upsert lists.
 */
namespace Selmerel.Core;

[Serializable]
public class SqlColumnValue : SqlBase
{
    public SqlColumn Column;

    public SqlBase Value;

    public SqlColumnValue()
    {
    }

    public SqlColumnValue(string columnName)
    {
        Column = new SqlColumn(columnName);
    }

    public SqlColumnValue(string columnName, object value)
    {
        Column = new SqlColumn(columnName);
        // Tree nodes are kept as they are; any other value, null included, is wrapped in
        // SqlConstant.
        Value  = value as SqlBase ?? new SqlConstant(value);
    }
    
    public SqlColumnValue(SqlColumn column, SqlExpression value)
    {
	    Column = column;
	    Value  = value;
    }

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.ColumnValue(this);
    }
}
