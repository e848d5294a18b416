/*
 * Holds the column-value pairs of an ON DUPLICATE KEY update.
 */
namespace Selmerel.Core;

public class SqlOnDuplicateKey : SqlBase
{
	public List<SqlColumnValue> ColumnValues = [];

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.OnDuplicateKey(this);
	}
}
