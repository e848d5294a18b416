using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

/// <summary>
/// Represents column in SQL statement.
/// </summary>
[Serializable]
[System.Xml.Serialization.XmlInclude(typeof(SqlColumnForOpenJson))]
public class SqlColumn : SqlExpression
{
	/// <summary>
	/// Gets or sets full column path.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]
	public ObjectPath FullPath;

	/// <summary>
	/// Gets or sets column's name.
	/// </summary>
	public string Name;

	/// <summary>
	/// Gets or sets column database schema.
	/// </summary>
	public string? Schema;

	/// <summary>
	/// Gets or sets column table alias.
	/// </summary>
	public string? TableAlias;

	/// <summary>
	/// Gets or sets data type of current column.
	/// </summary>
	public DataType DataType;

	/// <summary>
	/// Parameterless constructors like this one let XML serialization create the object before it
	/// fills in the fields.
	/// </summary>
	public SqlColumn()
	{
	}

	public SqlColumn(string name, string? tableAlias = null, string? schema = null)
	{
		Name = name;
		TableAlias = tableAlias;
		Schema = schema;
	}

	/// <summary>
	/// Copies name, alias, schema and data type; FullPath is not copied.
	/// </summary>
	public SqlColumn(SqlColumn source)
	{
		Name = source.Name;
		TableAlias = source.TableAlias;
		Schema = source.Schema;
		DataType = source.DataType;
	}

    internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Column(this);
	}
}

/// <summary>
/// Represents system column in SQL statement.
/// </summary>
[Serializable]
public class SqlSystemColumn : SqlColumn
{
	public SqlSystemColumn()
	{
	}

    public SqlSystemColumn(string name, string? tableAlias = null, string? schema = null)
        : base(name, tableAlias, schema)
    {
    }

    internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.SystemColumn(this);
	}
}
