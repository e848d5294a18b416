using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

/// <summary>
/// Defines group by column.
/// </summary>
[Serializable]
public class SqlGroupByColumnList : List<SqlExpression>
{
}

/// <summary>
/// Defines group by query clause.
/// </summary>
[Serializable]
public class SqlGroupBy : SqlBase
{
	public SqlHaving Having;

	public SqlGroupByColumnList Columns = new SqlGroupByColumnList();
	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.GroupBy(this);
	}

	/// <summary>
	/// Adds a plain column; other expressions can be added directly to Columns.
	/// </summary>
	public void AddColumn(string name, string? alias = null)
	{
		Columns.Add(new SqlColumn()
		{
			TableAlias = alias,
			Name = name
		});
	}
}

/// <summary>
/// Defines "having" clause for <see cref="SqlGroupBy"/>.
/// </summary>
[Serializable]
public class SqlHaving : SqlBase
{
	public SqlExpression Expression;
	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Having(this);
	}
}
