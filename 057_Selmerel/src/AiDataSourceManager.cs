/*
 * Keeps data sources by name and resolves a name to at most one object. The values argument is not
 * consulted.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;


internal class AiDataSourceManager
{
    private readonly Dictionary<string, IDataObject> _dataSources = new();

    public IEnumerable<string> DataSourceNames => _dataSources.Keys;

    public IEnumerable<IDataObject> ResolveDataSource(string dataSourceName, IReadOnlyDictionary<string, string> values)
    {
        // As an iterator, the lookup runs only when enumerated, and an unknown name yields an
        // empty sequence rather than throwing.
        if (_dataSources.TryGetValue(dataSourceName, out var dataSource))
            yield return dataSource;
    }
}
