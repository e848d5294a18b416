namespace Selmerel.Core;

using Localization;

/// <summary>
/// Defines custom SQL table.
/// </summary>
[Serializable]
public class SqlTable : SqlObject
{
	public string Alias;

    /// <summary>
    /// Flag raised to determine whether table is temp or not.
    /// </summary>
    public bool IsTemp { get; set; }

    /// <summary>
    /// Flag raised to determine whether table is used for staging or not.
    /// </summary>
    public bool IsStaging { get; set; }

    /// <summary>
    /// Hits for SQL Server like nolock.
    /// </summary>
    public readonly List<String> Hints = new List<string>();

	public SqlTable()
	{
	}

	public SqlTable(string tableName, string? schema = null, string? database = null)
		: this(new TableInfo(tableName, schema, database), null)
    {
	}

    public SqlTable(TableInfo tableInfo, string? alias = null)
        : base(tableInfo)
    {
        Alias = alias;
    }

    /// <summary>
    /// Copies only the location parts (server, schema, name, database); alias, hints and the temp
    /// and staging flags are left at their defaults.
    /// </summary>
    public SqlTable(SqlTable source)
    {
        this.Server = source.Server;
        this.Schema = source.Schema;
        this.Name = source.Name;
        this.Database = source.Database;
    }

    internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Table(this);
	}

	/// <summary>
	/// Adds each hint once; a hint already in the list, or repeated within the arguments, is
	/// skipped because the filter re-checks the list as hints are added.
	/// </summary>
	public void AddHints(params string[] hints)
	{
		foreach (var hint in hints.Where(hint => !Hints.Contains(hint)))
		{
			Hints.Add(hint);
		}
	}
}

[Serializable]
public class SqlSystemTable : SqlTable
{
	public SqlSystemTable()
	{
	}

    public SqlSystemTable(string tableName, string? schema = null, string? database = null)
        : this(new TableInfo(tableName, schema, database), null)
    {
    }

    public SqlSystemTable(TableInfo tableInfo, string? alias = null)
       : base(tableInfo)
    {
        Alias = alias;
    }

    /// <summary>
    /// Copies only server, schema, name and database from the source; alias and hints start empty.
    /// </summary>
    public SqlSystemTable(SqlTable source)
    {
        this.Server = source.Server;
        this.Schema = source.Schema;
        this.Name = source.Name;
        this.Database = source.Database;
    }

    /// <summary>
    /// Dispatches to the system-table visitor method, so generators can render system objects
    /// differently from ordinary tables.
    /// </summary>
    internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.SystemTable(this);
	}
}
