using System.Collections.Concurrent;
using System.Data;
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.Transfer;

/// <summary>
/// Caches database models built by reverse-engineering a connection, keyed by connection string and
/// shared across instances through static fields. Reads go to the concurrent dictionary without a
/// lock. Only a miss takes the lock, checks again, builds the model and sets its references, then
/// stores it.
/// </summary>
public class QueryDataModelCache : IDataModelCache
{
    public IDbDataModel GetDataModel(IDbConnection connection)
    {
        // A caller that gives no DatabaseInfo gets a Sqlite one.
        var dbInfo = new DatabaseInfo { DataProvider = DataProviderType.Sqlite };

        return GetDataModel(connection, dbInfo);
    }

    private static readonly ConcurrentDictionary<string, IDbDataModel> _CachedModels = new();

    private static readonly object _Locker = new();

    public IDbDataModel GetDataModel(IDbConnection connection, DatabaseInfo dbInfo)
    {
        var connectionString = connection.ConnectionString;

        return _CachedModels.TryGetValue(connectionString, out var dataModel)
            ? dataModel
            : LoadDataModel(connection, dbInfo);
    }

    private IDbDataModel LoadDataModel(IDbConnection connection, DatabaseInfo dbInfo)
    {
        lock (_Locker)
        {
            if (_CachedModels.TryGetValue(connection.ConnectionString, out var cachedModel))
                return cachedModel;

            var reverseEngineer = new ModelReverseEngineer(connection, dbInfo);
            var newModel = reverseEngineer.ReverseEngineer();
            newModel.SetReferences();

            cachedModel = newModel;

            // If an entry already exists for the key, the stored model is returned instead of the
            // new one.
            return _CachedModels.TryAdd(connection.ConnectionString, cachedModel)
                ? cachedModel
                : _CachedModels[connection.ConnectionString];
        }
    }
}
