/*
 * Builds the select list of a query, plus the small clause nodes for DISTINCT, top, skip, limit
 * and OUTPUT. SqlSelect's AddColumn overloads wrap their input in a select item and append it to
 * SelectItems in call order. When no table alias is given, they use DefaultTableAlias. The other
 * classes are plain holders whose Accept passes them to the matching visitor method.
 */
namespace Selmerel.Core;

[Serializable]
public class SqlSelect : SqlBase
{
	public SqlSelectItemList SelectItems = new ();
	public string DefaultTableAlias;
	public SqlDistinct Distinct;



    /// <summary>
    /// DefaultTableAlias is read at call time, so changing it later does not affect columns already
    /// added.
    /// </summary>
    public void AddColumn(string columnName, string? tableAlias = null, string? columnAlias = null)
    {
	    var item = new SqlSelectItemColumn
	    {
	        Column = new SqlColumn
	        {
		        Name = columnName,
		        TableAlias = tableAlias ?? DefaultTableAlias
	        },
	        Alias = columnAlias
	    };
	    
        SelectItems.Add(item);
    }
    
    public void AddColumn(string columnName, DataType dataType, string? tableAlias = null)
    {
	    var item = new SqlSelectItemColumn
	    {
	        Column = new SqlColumn
	        {
		        Name = columnName,
		        TableAlias = tableAlias ?? DefaultTableAlias,
		        DataType = dataType
	        },
	        Alias = null
	    };
	    
	    // The collation node shares the item's SqlColumn object, so a later change to that column
	    // is seen through both.
	    item.SqlCollate = new SqlCollate
	    {
		    SqlColumn = item.Column,
	    };

        SelectItems.Add(item);
    }


    public void AddStar(string? prefix = null)
    {
	    // AddStar() gives * and AddStar("o") gives o.*; an empty prefix counts as none.
	    var star = string.IsNullOrEmpty(prefix) ? "*" : prefix + ".*";
	    
	    var expr = new SqlSelectItemExpression
	    {
		    Expression = new SqlSnippet(star)
	    };
		
	    SelectItems.Add(expr);
    }

    /// <summary>
    /// SqlExpression and SqlSelectItem arguments bind to their own more specific overloads; here
    /// IsAggregate stays false.
    /// </summary>
    public void AddColumn(SqlBase value, string? alias = null)
    {
	    var expr = new SqlSelectItemExpression(value, alias: alias);
        SelectItems.Add(expr);
    }

    public void AddColumn(SqlSelectItem item)
    {
        SelectItems.Add(item);
    }
    
    public void AddColumn(SqlExpression expression, string? alias = null)
    {
	    var item = new SqlSelectItemExpression
	    {
		    Expression = expression,
		    Alias = alias,
	    };

	    SelectItems.Add(item);
    }

    public void AddConstantColumn(string value, string? alias = null)
    {
	    var item = new SqlSelectItemExpression
	    {
		    Expression = new SqlConstant
		    {
			    DataType = DataType.String,
			    Value = value
		    },
		    Alias = alias,
	    };
	    
	    SelectItems.Add(item);
    }

    public void AddColumns(params string[] columns)
    {
        // Each name goes through the plain AddColumn, so each uses DefaultTableAlias and gets no
        // column alias.
        foreach (var c in columns)
        {
            AddColumn(c);
        }
    }

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.Select(this);
    }
}

[Serializable]
public class SqlDistinct : SqlBase
{
	public bool IsDistinct;

	public readonly List<SqlColumn> Columns = [];

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Distinct(this);
	}
}

[Serializable]
public class SqlTopn(long count) : SqlBase
{
	public long Count = count;

	/// <summary>
	/// The parameterless constructor starts Count at zero.
	/// </summary>
	public SqlTopn() : this(0)
	{ }

	internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.TopN(this);
    }
}

[Serializable]
public class SqlSkipN(long count) : SqlBase
{
	public long Count = count;

    public SqlSkipN() : this(0)
    { }

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.SkipN(this);
    }
}

[Serializable]
public class SqlLimit : SqlBase
{
    public long Count;

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.Limit(this);
    }
}

[Serializable]
public class SqlOutput : SqlQueryBase
{
	public SqlSelectItemList SelectItems = [];

	public SqlTable? Table { get; set; }

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Output(this);
	}
}
