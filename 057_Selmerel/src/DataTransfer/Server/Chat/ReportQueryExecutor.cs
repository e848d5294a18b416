using System.Data;
using System.Data.Common;
using Selmerel.Core;

namespace Selmerel.DataTransfer.Server.Chat;

/// <summary>
/// Executes SQL queries and returns result sets as DataSet.
/// </summary>
public class ReportQueryExecutor
{
    private readonly DatabaseInfo _dbInfo;

    public ReportQueryExecutor(DatabaseInfo dbInfo)
    {
        _dbInfo = dbInfo;
    }

    /// <summary>
    /// Executes SQL query and returns result set as DataSet.
    /// </summary>
    /// <param name="query">SQL query to execute</param>
    /// <returns>DataSet with query results</returns>
    public DataSet Execute(string query)
    {
        var provider = _dbInfo.GetProvider();
        // The connection and command are disposed when the method returns, after the adapter has
        // filled the dataset.
        using var connection = provider.CreateAndOpenConnection(_dbInfo);
        using var cmd = provider.CreateCommand(query, connection);
        cmd.CommandTimeout = _dbInfo.CommandTimeOut;
        var dataSet = new DataSet();

        FillDataSetAdapter(provider, cmd, ref dataSet);

        return dataSet;
    }

    private int FillDataSetAdapter(IDbProvider provider, IDbCommand command, ref DataSet dataSet)
    {
        var adapter = (DbDataAdapter)provider.CreateDataAdapter();
        adapter.SelectCommand = (DbCommand)command;
        // The adapter opens the first result table under the name "Results"; more result sets
        // follow as further tables.
        return adapter.Fill(dataSet, "Results");
    }
}
