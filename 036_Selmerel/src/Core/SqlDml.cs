/*
 * Holds the target table and output clause of data statements, and collects command parameters
 * from column-value lists in list order.
 */
namespace Selmerel.Core;

[Serializable]
public abstract class SqlDml : SqlCommandBase
{
	protected SqlDml()
	{
	}

	protected SqlDml(SqlDml sql)
	{
		Table  = sql.Table;
		Output = sql.Output;
	}

	public SqlBase Table;
	public SqlOutput? Output;

	protected IEnumerable<SqlCommandParameter> GetParameters(IEnumerable<SqlColumnValue> cvs)
	{
		return cvs
			.Where(nv => nv.Value is SqlCommandParameter)
			.Select(nv => nv.Value as SqlCommandParameter);
	}
	
	public void AddHints(params string[] hint)
	{
		// Does nothing unless Table is a SqlTable.
		if (Table is SqlTable table)
		{
			table.Hints.AddRange(hint);
		}
	}
}
