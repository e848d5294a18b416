/*
 * Models an UPDATE: the column-value pairs to set, an optional ValuesQuery, and the filter, join
 * and limit parts from SqlUpdateDelete. The AddSet overloads append pairs.
 */
namespace Selmerel.Core;

[Serializable]
public class SqlUpdate : SqlUpdateDelete
{
	public SqlUpdate() { }

	/// <summary>
	/// The copy shares the source's ColumnValues list, so a set added through either object appears
	/// in both.
	/// </summary>
	public SqlUpdate(SqlUpdate update) : base(update)
	{
		ColumnValues = update.ColumnValues;
		ValuesQuery  = update.ValuesQuery;
	}

	public SqlUpdate(string tableName, string? alias = null, string? schema = null)
	{
		Table = new SqlTable { Name = tableName, Alias = alias, Schema = schema };
	}

	public List<SqlColumnValue> ColumnValues = [];

	public SqlBase ValuesQuery;

	public override IEnumerable<SqlCommandParameter> CommandParameters => GetParameters(ColumnValues);

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Update(this);
	}

	public void AddSet(string columName, SqlExpression value)
	{
		var nv = new SqlColumnValue
		{
			Column = new SqlColumn { Name = columName },
			Value  = value
		};

		ColumnValues.Add(nv);
	}

	public void AddSet(string columnName, object value)
	{
		var sqlValue = value != null ? new SqlConstant(value) : new SqlNull() as SqlExpression;
		AddSet(columnName, sqlValue);
	}

	/// <summary>
	/// Works like the two-argument form but qualifies the column with a table alias; a null value
	/// becomes SqlNull.
	/// </summary>
	public void AddSet(string columnName, string? tableAlias, object value)
	{
		var sqlValue = value != null ? new SqlConstant(value) : new SqlNull() as SqlExpression;
		var item = new SqlColumnValue
		{
			Column = new SqlColumn(columnName, tableAlias),
			Value = sqlValue
		};
		
		ColumnValues.Add(item);
	}
}
