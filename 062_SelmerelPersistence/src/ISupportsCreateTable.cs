// ReSharper disable once CheckNamespace

using Selmerel.Core;

namespace Selmerel.Persistence;

/// <summary>
/// Declares how to build a table schema from table info and how to create that table when it is
/// absent.
/// </summary>
public interface ISupportsCreateTable
{
    Table CreateTableSchema(TableInfo tableInfo);
    void CreateTableIfDoesNotExist(DatabaseInfo dbInfo, TableInfo tableInfo);
}
