/*
 * Names a database object by server, database, schema and name, any of which may be null.
 */
namespace Selmerel.Core;

[Serializable]
public class SqlObject : SqlBase
{
	public string? Database;
	public string? Name;
	public string? Schema;
	public string? Server;

	public SqlObject()
	{
	}

	public SqlObject(TableInfo tableInfo)
	{
		Database = tableInfo.Database;
		Schema   = tableInfo.Schema;
		Name     = tableInfo.Name;
	}

	public SqlObject(string name, string? schema = null, string? database = null, string? server = null)
	{
		Name     = name;
		Schema   = schema;
		Database = database;
		Server   = server;
	}

	/// <summary>
	/// Builds a new TableInfo on each read and leaves Server out.
	/// </summary>
	public TableInfo TableInfo => new (Name, Schema, Database);

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.SqlObject(this);
	}

	public override string ToString()
	{
		// Returns only Name, without schema or database.
		return Name;
	}
}
