/*
 * Gives callers a narrow view of an AiDataSourceManager, forwarding name listing and data source
 * resolution unchanged to the wrapped manager.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using Selmerel.DataTransfer.AIFeatures;

internal class AiDataSourceContext
{
    private AiDataSourceManager _manager;

    public AiDataSourceContext(AiDataSourceManager manager)
    {
        _manager = manager;
    }

    public IEnumerable<string> DataSourceNames => _manager.DataSourceNames;
    public IEnumerable<IDataObject> ResolveDataSource(string dataSourceName, IReadOnlyDictionary<string, string> values)
    {
        return _manager.ResolveDataSource(dataSourceName, values);
    }
}
