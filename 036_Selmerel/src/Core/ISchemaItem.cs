namespace Selmerel.Core
{
	/// <summary>
	/// A named part of a database schema (table, column, index, foreign key), as the schema
	/// comparison takes them one by one.
	/// </summary>
	public interface ISchemaItem
	{
		string Name { get; set; }
	}
}
