/*
 * Models an INSERT with column-value pairs, an optional source Query and an ON CONFLICT part. The
 * AddSet helpers append pairs, and CommandParameters returns those whose value is a parameter.
 */
namespace Selmerel.Core;

[Serializable]
public class SqlInsert : SqlDml
{
	public SqlInsert() { }

	public SqlInsert(string tableName, string? schema = null, string? alias = null)
	{
		Table = new SqlTable { Name = tableName, Schema = schema, Alias = alias };
	}

	public List<SqlColumnValue> ColumnValues = [];
	public bool Ignore;
	public bool IsMergeInsert;
	public bool IsTemp;

	public SqlBase Query;

	public SqlOnConflict OnConflict;

	public override IEnumerable<SqlCommandParameter> CommandParameters => GetParameters(ColumnValues!);

	public void AddSet(string columName, SqlExpression value)
	{
		var nv = new SqlColumnValue
		{
			Column = new SqlColumn { Name = columName },
			Value  = value
		};

		ColumnValues.Add(nv);
	}

	public void AddSets(IEnumerable<string> columnNames)
	{
		foreach (var n in columnNames)
		{
			// Gives each named column a SqlNull value.
			AddSet(n, new SqlNull());
		}
	}

	public void AddSet(string columnName, object? value)
	{
		// A null value becomes SqlNull rather than a SqlConstant.
		var sqlValue = value != null ? new SqlConstant(value) : new SqlNull() as SqlExpression;
		AddSet(columnName, sqlValue);
	}

	/// <summary>
	/// Without paramName the parameter takes the column's name; type may stay null here. Returns
	/// this insert, so calls can be chained.
	/// </summary>
	public SqlInsert AddSetWithParam(string columnName, string? paramName = null, Type? type = null)
	{
		var parameterName = paramName ?? columnName;
		// The object initializer skips the name-based constructor, which would default Type to
		// string.
		var sqlParameter  = new SqlCommandParameter { Name = parameterName, Type = type };

		AddSet(columnName, sqlParameter);
		return this;
	}

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Insert(this);
	}
}
