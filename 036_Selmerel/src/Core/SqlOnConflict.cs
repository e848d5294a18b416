/*
 * Holds an ON CONFLICT action with its conflict columns and the column values used for updating.
 */
namespace Selmerel.Core;

[Serializable]
public class SqlOnConflict : SqlBase
{
	public SqlConflictAction Action;

	public List<string> ConflictColumns = [];

	public List<SqlColumnValue> UpdateValues = [];

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.OnConflict(this);
	}
}
