/*
 * Models a DELETE; the constructor names the target table, and Using holds an optional extra
 * source node.
 */
namespace Selmerel.Core;

[Serializable]
public class SqlDelete : SqlUpdateDelete
{
	public SqlDelete() { }

	public SqlDelete(string tableName, string? alias = null)
	{
		Table = new SqlTable { Name = tableName, Alias = alias };
	}
	
	public SqlBase Using;

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Delete(this);
	}
}
