/*
 * Models an upsert as column-value pairs plus the shared update and delete parts;
 * CommandParameters returns the values that are parameters.
 */
namespace Selmerel.Core;

[Serializable]
public class SqlUpsert : SqlUpdateDelete
{
	public List<SqlColumnValue> ColumnValues = [];

	public override IEnumerable<SqlCommandParameter> CommandParameters => GetParameters(ColumnValues);

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Upsert(this);
	}
}
