/*
 * Looks up, for each target entity, the latest value of its change-tracking audit column, so a
 * copy can tell where the target data last left off. RetrieveLastChangeValues picks the target
 * entities and points them at the target database. It then finds each entity's first audit column
 * of Date type and of Integer type. Each group becomes one UNION query of per-table MAX rows,
 * which is run on the target. The rows are gathered into one dictionary keyed by entity name.
 */
using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal static class CdcAuditFieldInfoRetriever
{
    private static SqlQuery Build(DatabaseInfo dbInfo, IEnumerable<(TableInfo table, string entityName, string column)> columns)
    {
        return Build(dbInfo, columns.Select(x => (tableName: x.table.Name, schema: x.table.Schema, entityName: x.entityName, columnName: x.column)));
    }

    /// <summary>
    /// Chains one SELECT per column through each query's Union link and returns the head. The input
    /// must be non-empty, since element 0 is read without a check; the caller makes sure of this
    /// with an Any() check first. For columns A, B and C the chain is A→B→C, giving A UNION B UNION
    /// C.
    /// </summary>
    private static SqlQuery Build(DatabaseInfo dbInfo, IEnumerable<(string tableName, string schema, string entityName, string columnName)> columns)
    {
        var columnArray = columns.ToArray();

        var first = Build(columnArray[0].tableName, columnArray[0].schema, columnArray[0].entityName, columnArray[0].columnName, previous: null);

        SqlQuery previous = first;

        foreach (var col in columnArray.Skip(1))
        {
            string tableName = col.tableName;
            string schema = col.schema;
            string entityName = col.entityName;
            string columnName = col.columnName;

            // The link is set on the line below, so previous stays null here.
            var next = Build(tableName, schema, entityName, columnName, previous: null);
            previous.Union = new SqlUnion { UnionQuery = next };
            previous = next;
        }

        return first;
    }

    private static SqlQuery Build
    (
        string tableName,
        string schema,
        string entityName,
        string columnName,
        SqlQuery? previous
    )
    {
        var query = new SqlQuery();

        query.From = new SqlFrom(tableName, tableName, schema);
        // These SQL Server table hints read without shared locks, so MAX may see uncommitted rows
        // but won't wait on writers.
        query.From.AddHints("NOLOCK", "READUNCOMMITTED");

        // SELECT
        query.Select.AddColumn(new SqlConstant(tableName, DataType.String), "tableName");
        query.Select.AddColumn(new SqlConstant(entityName, DataType.String), "entityName");
        query.Select.AddColumn(new SqlConstant(columnName, DataType.String));
        // With no GROUP BY, MAX folds the whole table into one row, so each table yields exactly
        // one row (NULL when the table is empty).
        query.Select.AddColumn(new SqlFunction("MAX", new SqlColumn(columnName)));

        // UNION
        if (previous is not null)
        {
            previous.Union = new()
            {
                UnionQuery = query
            };
        }

        return query;
    }

    /// <summary>
    /// Retrieves the most recent values for all fields marked as CDC (Change Data Capture) audit fields
    /// from the target database. Queries both date and integer type fields and returns a dictionary
    /// mapping entity names to their last change information.
    /// </summary>
    /// <param name="context">The database copy context containing target database information.</param>
    /// <returns>
    /// A dictionary where the key is the entity name and the value is a <see cref="CdcAuditFieldInfo"/> object
    /// containing the table name, field name, and its current value in the database.
    /// Returns an empty dictionary if no CDC audit fields are found.
    /// </returns>
    internal static IReadOnlyDictionary<string, CdcAuditFieldInfo> RetrieveLastChangeValues(DatabaseCopyContext context, DataModelEntityType dataModelEntityType)
    {
        var lastChangeValues = new Dictionary<string, CdcAuditFieldInfo>();

        // A null TargetDataModel gives null here, which returns the empty dictionary.
        var entities = GetTargetEntities(context);
        if (entities == null || !entities.Any())
        {
            return lastChangeValues;
        }

        // This changes the shared model entities in place, so their TableInfo names the target
        // database before queries are built from them.
        SetDatabaseInfoForEntities(entities, context);
        var (tableColumnsDate, tableColumnsInt) = GetCdcFieldColumns(entities, dataModelEntityType);

        if (HasNoCdcFields(tableColumnsDate, tableColumnsInt))
        {
            return lastChangeValues;
        }

        // The Date query runs first, so when an entity has both kinds of column its Date value is
        // the one kept.
        ExecuteQueryAndPopulateValues(context, tableColumnsDate, lastChangeValues);
        ExecuteQueryAndPopulateValues(context, tableColumnsInt, lastChangeValues);

        return lastChangeValues;
    }

    private static List<DataModelItemDataEntityTable>? GetTargetEntities(DatabaseCopyContext context)
    {
        var targetDataModel = context.TargetDataModel;
        return targetDataModel?.Entities
            .Select(item => item.ItemData)
            .OfType<DataModelItemDataEntityTable>()
            .ToList();
    }

    private static void SetDatabaseInfoForEntities(List<DataModelItemDataEntityTable> entities, DatabaseCopyContext context)
    {
        foreach (var entity in entities)
        {
            entity.DbInfo = context.TargetDbInfo;
            entity.TableInfo.Database = context.TargetDbInfo.Database;
        }
    }

    private static (IEnumerable<(TableInfo table, string entityName, string column)> tableColumnsDate,
        IEnumerable<(TableInfo table, string entityName, string column)> tableColumnsInt) GetCdcFieldColumns(List<DataModelItemDataEntityTable> entities, DataModelEntityType dataModelEntityType)
    {
        var cdcFieldPredicate = GetCdcFieldPredicate(dataModelEntityType);

        var tableColumnsDate = GetCdcColumnsByDataType(entities, cdcFieldPredicate, DataType.Date);
        var tableColumnsInt = GetCdcColumnsByDataType(entities, cdcFieldPredicate, DataType.Integer);

        return (tableColumnsDate, tableColumnsInt);
    }

    /// <summary>
    /// Fact entities are matched on SCD Type 2 fields. Dimension entities, and any other type, are
    /// matched on the CDC audit role.
    /// </summary>
    private static Func<DbLayoutField, bool> GetCdcFieldPredicate(DataModelEntityType dataModelEntityType)
    {
        return dataModelEntityType switch
        {
            DataModelEntityType.Dimension => field => field.DataModelRole == DataModelFieldRole.CdcAudit,
            DataModelEntityType.Fact => field => field.FactFieldType == FactFieldType.SCDType2,
            _ => field => field.DataModelRole == DataModelFieldRole.CdcAudit
        };
    }

    private static IEnumerable<(TableInfo table, string entityName, string column)> GetCdcColumnsByDataType(
        List<DataModelItemDataEntityTable> entities,
        Func<DbLayoutField, bool> cdcFieldPredicate,
        DataType dataType)
    {
        // Deferred LINQ: this is enumerated again by HasNoCdcFields, the Any check and Build, so
        // it is re-evaluated each time. Only the first matching field per entity is used, so an
        // entity adds at most one column per data type.
        return entities
            .Where(item =>
                item.DbFields.Any(field =>
                    cdcFieldPredicate(field) && field.DataType == dataType))
            .Select(item => (item.TableInfo, item.Name, item.DbFields
                .First(field => cdcFieldPredicate(field) && field.DataType == dataType)
                .ColumnName));
    }

    private static bool HasNoCdcFields(
        IEnumerable<(TableInfo table, string entityName, string column)> tableColumnsDate,
        IEnumerable<(TableInfo table, string entityName, string column)> tableColumnsInt)
    {
        return (tableColumnsDate == null || !tableColumnsDate.Any()) &&
               (tableColumnsInt == null || !tableColumnsInt.Any());
    }

    private static void ExecuteQueryAndPopulateValues(
        DatabaseCopyContext context,
        IEnumerable<(TableInfo table, string entityName, string column)>? tableColumns,
        Dictionary<string, CdcAuditFieldInfo> lastChangeValues)
    {
        if (tableColumns == null || !tableColumns.Any())
            return;

        var query = Build(context.TargetDbInfo, tableColumns);
        var sql = query.Generate(context.TargetDbInfo);

        // Each call opens its own connection and disposes it together with the command and reader
        // when the method returns.
        using var conn = context.TargetDbInfo.GetProvider().CreateAndOpenConnection(context.TargetDbInfo, null);
        using var command = context.TargetDbInfo.GetProvider().CreateCommand(sql, conn, (IDbTransaction)null);
        using var reader = context.TargetDbInfo.GetProvider().ExecuteReader(command, conn, null);

        while (reader.Read())
        {
            var tableName = reader.GetStringSafe(0);
            var entityName = reader.GetStringSafe(1);
            var column = reader.GetStringSafe(2);
            // This is the raw MAX value, typed by the provider, such as a DateTime or an integer,
            // or DBNull for an empty table.
            var value = reader.GetValue(3);

            // An entity with both a Date and an Int32 audit column appears in both queries; the
            // first value read for an entity is kept.
            lastChangeValues.TryAdd(entityName, new(tableName, entityName, column, value));
        }
    }
}

/// <summary>
/// Holds one audit-column result. Name is set to the table name taken from the query's first
/// column.
/// </summary>
internal class CdcAuditFieldInfo : NamedBase
{
    public CdcAuditFieldInfo(string tableFullName, string entityName, string fieldName, object value)
    {
        EntityName = entityName;
        FieldName = fieldName;
        Value = value;
        Name = tableFullName;
    }

    public string FieldName { get; set; }
    public string EntityName { get; set; }
    public object Value { get; set; }
}
