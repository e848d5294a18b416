namespace Selmerel.Core;

/// <summary>
/// Defines a table that is derived from Common Table Expression (CTE)
/// Please be aware that it is not guaranteed that it is CTE table but this can be its super type
/// </summary>
public class SqlTableForCte : SqlTable
{
    public SqlTableForCte(TableInfo tableInfo, string? @alias = null) : base(tableInfo, @alias)
    {
    }
    public SqlTableForCte(string tableName, string? schema = null, string? database = null) : base(new TableInfo(tableName, schema, database), null)
    {
    }

    /// <summary>
    /// Visits as a plain table, so generators see no difference from an ordinary table unless they
    /// test the type themselves.
    /// </summary>
    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.Table(this);
    }
}
