using System.Collections.Concurrent;
using System.Data;

namespace Selmerel.Core;

/// <summary>
/// This class caches data type lists per database, and the raw schema tables per database detail
/// string. Both dictionaries are concurrent, so parallel callers may load the same database twice,
/// but only one result is kept.
/// </summary>
internal class LoadedDataTypes
{
    private DbDataTypeProcessor _container;
    private readonly ConcurrentDictionary<string, DbDataTypeProcessor> _typesLoadedFromDatabase;
    private readonly ConcurrentDictionary<string, DataTable> _dataTypeTables;

    public LoadedDataTypes(DbDataTypeProcessor container)
    {
        _container = container;
        _typesLoadedFromDatabase = new ConcurrentDictionary<string, DbDataTypeProcessor>();
        _dataTypeTables = new ConcurrentDictionary<string, DataTable>();
    }

    /// <summary>
    /// Gets the Database Data Types
    /// </summary>
    public DbDataTypeProcessor Get(DatabaseInfo dbInfo = null)
    {
        // If no Database info is passed as argument only then return the loaded list
        if (dbInfo == null)
        {
            // With no database given, any cached list is returned, in no defined order, or null if
            // nothing is loaded yet.
            return _typesLoadedFromDatabase.Values.FirstOrDefault();
        }

        // else check the dictionary list by the DatabaseInfo Key
        var key = dbInfo.Server + "_" + dbInfo.Database;
        if (_typesLoadedFromDatabase.TryGetValue(key, out var loadedTypes))
        {
            return loadedTypes;
        }

        // Load the Database Types from provider that validates the dbinfo before
        // loading the DataTypes
        var fetchedTypes = LoadDbTypesFromDatabase(dbInfo);

        // it is possible that the provider could not load the data type
        if (fetchedTypes == null)
        {
            return null;
        }

        // try to add the loaded data types in dictionary
        if (!_typesLoadedFromDatabase.TryAdd(key, fetchedTypes))
        {
            return _typesLoadedFromDatabase[key];
        }

        return fetchedTypes;
    }

    private DbDataTypeProcessor LoadDbTypesFromDatabase(DatabaseInfo dbInfo)
    {
        DataTable dataTypes = GetDataTypesTable(dbInfo);

        // if Database types are not loaded (possibly due to invalid dbInfo), return null
        if (dataTypes == null)
        {
            return null;
        }

        // The new list has the same runtime type as the container, so that subclass behaviour
        // carries over. That type needs a public parameterless constructor.
        var dbDataTypes = (DbDataTypeProcessor)Activator.CreateInstance(_container.GetType());
        dbDataTypes._isLoaded = true;

        // Providers name the type column differently. "SQL_TYPE_NAME" is preferred when present.
        var name = dataTypes.Columns.Contains("SQL_TYPE_NAME") ? "SQL_TYPE_NAME" : "TypeName";
        string netDataTypeColumnName = null;
        foreach (DataRow row in dataTypes.Rows)
        {
            // The .NET type column is detected once, from the first row, and reused for every
            // later row.
            netDataTypeColumnName ??= GetNetDataTypeColumnName(row);
            if (netDataTypeColumnName == null)
            {
                // If no column holds a "System." type name, an empty list is returned, and its
                // Provider is not set.
                return dbDataTypes;
            }

            var netDataType = ValueConverter.GetDataTypeForNetTypeName(row[netDataTypeColumnName].ToString());

            if (netDataType == DataType.Unknown)
            {
                continue;
            }

            // The first compatible core type becomes the type's core type.
            var coreDbTpe = netDataType.GetCompatibleCoreDbTypes().First();
            // The provider enum value comes from the first compatible core type that the container
            // knows. First throws if none of them is known.
            var providerEnumValue = netDataType.GetCompatibleCoreDbTypes()
                .Where(_container.ContainsType)
                .Select(item => _container.GetType(item))
                .First()
                .ProviderEnumValue;

            dbDataTypes.Add(row[name].ToString(), coreDbTpe, providerEnumValue);
        }

        dbDataTypes._isLoaded = true;
        dbDataTypes.Provider = _container.Provider;

        return dbDataTypes;

        string GetNetDataTypeColumnName(DataRow row)
        {
            var columns = dataTypes.Columns;
            for (int i = 0; i < columns.Count; i++)
            {
                // Non-string cells are skipped because the "as" cast yields null for them.
                string columnValue = row[i] as string;

                if (columnValue != null && !string.IsNullOrEmpty(columnValue) && columnValue.StartsWith("System."))
                {
                    return columns[i].ColumnName;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Clears the fetched Types and hashed data types
    /// </summary>
    public void Clear()
    {
        _typesLoadedFromDatabase.Clear();
        _dataTypeTables.Clear();
    }

    private DataTable GetDataTypesTable(DatabaseInfo dbInfo)
    {
        // Schema tables are cached under the full detail string, which is a different key from the
        // one used for loaded type lists.
        var dictionaryKey = dbInfo.GetDetail();
        if (_dataTypeTables.TryGetValue(dictionaryKey, out var cachedTable))
        {
            return cachedTable;
        }

        var dataTypes = dbInfo.GetProvider().GetSchema(dbInfo, "DataTypes");
        // A null schema result is not cached, so a later call will query the provider again.
        if (dataTypes != null)
        {
            _dataTypeTables.TryAdd(dictionaryKey, dataTypes);
        }

        return dataTypes;
    }
}
