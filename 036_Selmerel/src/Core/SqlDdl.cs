/*
 * Declares the abstract base for schema statements, plus the view nodes: create view holds a name,
 * schema and query node, and drop view holds a table.
 */
namespace Selmerel.Core;

[Serializable]
public abstract class SqlDdl : SqlBase
{
	protected SqlDdl()
	{
	}
}

[Serializable]
public class SqlCreateView : SqlCreate
{
	public string Name;

	public SqlBase Query;

	public string Schema;

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.CreateView(this);
	}
}

[Serializable]
public class SqlDropView : SqlDdl
{
	public SqlTable? Name;

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.DropView(this);
	}
}
