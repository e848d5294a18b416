namespace Selmerel.Core;

/// <summary>
/// Defines order by column.
/// </summary>
[Serializable]
public class SqlOrderByColumn : SqlExpression
{
    public SqlExpression Column;

    public bool IsDescending;

    public SqlOrderByColumn()
    {
    }

    public SqlOrderByColumn(SqlExpression column, bool isDescending = false)
    {
        Column = column;
        IsDescending = isDescending;
    }

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.OrderByColumn(this);
    }
}

[Serializable]
public class SqlOrderByColumnList : List<SqlOrderByColumn>
{
}

/// <summary>
/// Represents order by clause.
/// </summary>
[Serializable]
public class SqlOrderBy : SqlDynamicParamBase
{
	public SqlOrderByColumnList Columns = new SqlOrderByColumnList();

	public string? CustomColumn;

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.OrderBy(this);
	}

	public void AddColumn(string columnName, string? tableAlias = null, bool desc = false)
	{
		var col = new SqlColumn()
		{
			TableAlias = tableAlias,
			Name = columnName
		};

		var orderByCol = new SqlOrderByColumn()
		{
			Column = col,
			IsDescending = desc
		};

		Columns.Add(orderByCol);
	}

    /// <summary>
    /// Adds an order by column.
    /// </summary>
    /// <param name="orderByColumn">Order By Column.</param>
    public void AddColumn(SqlOrderByColumn orderByColumn)
    {
        Columns.Add(orderByColumn);
    }

    /// <summary>
    /// Adds range of columns.
    /// </summary>
    /// <param name="orderBy">Order by clause.</param>
    public void AddKeysRange(SqlOrderBy orderBy)
	{
		Columns.AddRange(orderBy.Columns);
	}

	public void AddCustomColumn(string customColumn)
	{
		// A null, empty or whitespace-only value is rejected, so an existing custom column is
		// never cleared through this method.
		if (string.IsNullOrWhiteSpace(customColumn))
			throw new ArgumentNullException(nameof(customColumn));

		CustomColumn = customColumn;
	}
}

/// <summary>
/// Represents order by clause.
/// </summary>
public class SqlPartitionBy : SqlOrderBy
{
	/// <summary>
	/// Reuses the order-by column list but is rendered as a PARTITION BY clause.
	/// </summary>
	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.PartitionBy(this);
	}
}
