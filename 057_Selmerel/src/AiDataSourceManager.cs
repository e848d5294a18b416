using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;


internal class AiDataSourceManager
{
    private readonly Dictionary<string, IDataObject> _dataSources = new();

    /// <summary>
    /// Names are dictionary keys, so each appears once.
    /// </summary>
    public IEnumerable<string> DataSourceNames => _dataSources.Keys;
}
