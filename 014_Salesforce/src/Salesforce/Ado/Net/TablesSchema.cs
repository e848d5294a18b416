/*
 * Serves the Tables schema collection. The full object list is fetched once per connection string
 * and kept in a static cache, while a table name in restriction slot 2 skips the cache and
 * describes only that object. Both paths map rows through DataTableToDataTable, and ClearCache
 * makes the next call fetch again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Salesforce.Ado.Net;

public class TablesSchema
{
    private static readonly Dictionary<string, DataTable> _Cache = new Dictionary<string, DataTable>();

    private static readonly object _Locker = new object();

    public static DataTable GetTables(SfConnection connection, string[] restrictionValues)
    {
        // The lock also covers the remote fetch, so concurrent first callers wait instead of
        // fetching twice.
        lock (_Locker)
        {
            if (!_Cache.ContainsKey(connection.ConnectionString))
            {
                // The async fetch runs on the thread pool and is blocked on; a failure surfaces
                // from Wait as an AggregateException around the SfException.
                var task = Task.Run(async () => await GetTables(connection));
                task.Wait();
                _Cache[connection.ConnectionString] = task.Result;
            }

            // An empty or null name returns the cached table itself, the same instance for every
            // caller with that connection string.
            if (string.IsNullOrEmpty(restrictionValues[2]))
                return _Cache[connection.ConnectionString];
            var table = BuildDataTable();
            // The single-object result is built fresh on each call and is not cached.
            var results = SfHelper.TableSchematoDataTable(connection.GetsObject(restrictionValues[2].ToLower()));
            DataTableToDataTable(table, results);
            return table;
        }
    }

    private static async Task<DataTable> GetTables(SfConnection connection)
    {
        try
        {
            var table = BuildDataTable();
            var result = await SfRestHelperV2.GetTablesList(connection);
            DataTableToDataTable(table, result);
            return table;
        }
        catch (Exception exp)
        {
            throw new SfException(exp.Message, exp?.InnerException ?? exp);
        }
    }

    public static void ClearCache()
    {
        try
        {
            lock (_Locker)
                _Cache.Clear();
        }
        catch (Exception ex)
        {
            throw new SfException(ex.Message, ex?.InnerException ?? ex);
        }
    }

    private static DataTable BuildDataTable() =>
        new DataTable("Tables")
        {
            Columns =
            {
                { "TABLE_NAME", typeof(string) },
                { "IS_READABLE", typeof(bool) },
                { "IS_WRITEABLE", typeof(bool) }
            }
        };

    private static void DataTableToDataTable(DataTable table, DataTable results)
    {
        // IS_WRITEABLE is true when the object is updateable or createable; for example,
        // createable true with updateable false gives true.
        foreach (DataRow row in results.Rows)
            table.Rows.Add(
                new object[]
                {
                    row["name"].ToString(),
                    bool.Parse(row["queryable"].ToString()),
                    bool.Parse(row["updateable"].ToString()) || bool.Parse(row["createable"].ToString())
                });
    }
}
