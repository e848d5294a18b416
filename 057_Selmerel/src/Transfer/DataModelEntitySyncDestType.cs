/*
 * Destination strategies for data model entity sync, from Insert (value 0) through upserts and
 * bulk and table loads to UpdateExisting.
 */
namespace Selmerel.Transfer;

public enum DataModelEntitySyncDestType
{
    Insert,
    DataDrivenStrategy,
    DiffProcessor,
    TruncateAndLoad,
    Upsert,
    FactTableLoad,
    DimensionLoad,
    AppendToTableEx,
    BulkInsert,
    Database_BulkInsert,
    DbTable,
    DbView,
    DropAndCreate,
    Elasticsearch,
    UpdateExisting
}
