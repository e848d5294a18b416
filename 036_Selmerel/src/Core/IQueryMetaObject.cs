/*
 * Query-side view of an object: its name, its table name and lookup of database elements by name.
 */
namespace Selmerel.Core;

public interface IQueryMetaObject
{
    string Name { get; }

    string TableName { get; }

    IDbMetaElement GetElement(string name);
}
