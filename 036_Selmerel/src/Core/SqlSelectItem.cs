using System.Xml.Serialization;

namespace Selmerel.Core;

/// <summary>
/// XmlInclude lists every concrete item type so XmlSerializer can read and write the abstract list;
/// a new subclass must be added here or serialization of it fails.
/// </summary>
[Serializable]
[XmlInclude(typeof(SqlSelectItemColumn))]
[XmlInclude(typeof(SqlSelectItemExpression))]
public abstract class SqlSelectItem : SqlBase
{
    public string? Alias;

    protected SqlSelectItem()
    {
    }
}

/// <summary>
/// A select item made from any expression or node.
/// </summary>
[Serializable]
public class SqlSelectItemExpression : SqlSelectItem
{
    public SqlBase Expression = null!;

    /// <summary>
    /// This is a hint for the db provider that an aggregate function is used here.
    /// Because in the .Net code we don't know if a Function is an aggregate or not. e.g. SUM() vs SOME_FUNC()
    /// </summary>
    public bool IsAggregate;

    public SqlSelectItemExpression()
    {
    }
    
    /// <summary>
    /// The SqlExpression overload is picked over the SqlBase one for expressions, and it leaves
    /// IsAggregate false.
    /// </summary>
    public SqlSelectItemExpression(SqlExpression expression, string? alias = null)
    {
	    Expression = expression;
	    Alias = alias;
    }

    public SqlSelectItemExpression(SqlBase expression, bool isAggregate = false, string? alias = null)
    {
        Expression    = expression;
        IsAggregate = isAggregate;
        Alias = alias;
    }

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.SelectItemExpression(this);
    }
}

/// <summary>
/// A select item that names a single column, with an optional collation.
/// </summary>
[Serializable]
public class SqlSelectItemColumn : SqlSelectItem
{
    public SqlColumn Column = null!;
    public int Level;
    public SqlCollate? SqlCollate { get; set; }

    public SqlSelectItemColumn()
    {
    }
    
    /// <summary>
    /// Chains to the SqlColumn overload, so the item alias stays null; tableAlias sets the column's
    /// table alias, not the item alias.
    /// </summary>
    public SqlSelectItemColumn(string columnName, string? tableAlias = null)
        : this(new SqlColumn(columnName, tableAlias))
    {
    }

    /// <summary>
    /// alias here is the item alias, not the column's table alias.
    /// </summary>
    public SqlSelectItemColumn(SqlColumn column, string? alias = null)
    {
        Column = column;
        Alias  = alias;
    }

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.SelectItemColumn(this);
    }
}

[Serializable]
public class SqlSelectItemList : List<SqlSelectItem>
{
}
