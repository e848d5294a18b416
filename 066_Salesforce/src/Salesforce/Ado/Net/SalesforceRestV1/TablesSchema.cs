/*
 * Builds the TABLES schema collection from the global describe result. Each object maps to its
 * name, whether it is queryable, and whether it is updateable or createable. The unfiltered list
 * is cached per connection string in a static dictionary for the life of the process. A request
 * naming one table describes just that object through the connection's metadata cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Salesforce.Ado.Net.SalesforceRestV1
{
    internal class TablesSchema
    {
        private static readonly Dictionary<string, DataTable> _Cache = new Dictionary<string, DataTable>();
        private static readonly object _Locker = new object();

        public static DataTable GetTables(SfConnection connection, string[] restrictionValues)
        {
            // The cache is read and written only under _Locker.
            lock (_Locker)
            {
                // restrictionValues needs at least three entries. Index 2 is the table-name
                // filter, and null or empty means all tables.
                if (_Cache.ContainsKey(connection.ConnectionString) && string.IsNullOrEmpty(restrictionValues[2]))
                    return _Cache[connection.ConnectionString];

                // The global describe runs on the thread pool and is waited on while the lock is
                // held, so every other caller blocks until it completes.
                var task = Task.Run(async () => await GetTables(connection, restrictionValues, true));

                task.Wait();

                // The full list is cached before the table-name filter is applied; a call that
                // passes a table name does not take the cached full list.
                _Cache[connection.ConnectionString] = task.Result;

                if (string.IsNullOrEmpty(restrictionValues[2]))
                    return _Cache[connection.ConnectionString];

                var resultTable = BuildDataTable();

                // Comes from the connection's metadata cache, so this object is described only
                // once per connection string.
                var singleTable = connection.GetsObject(restrictionValues[2]);

                var targetTable = SfHelper.TableSchematoDataTable(singleTable);

                DataTableToDataTable(resultTable, targetTable);

                return resultTable;
            }
        }

        private static async Task<DataTable> GetTables(SfConnection connection, string[] restrictionValues, bool getFlags)
        {
            // Any failure is rethrown as SfException, carrying the inner cause when there is one.
            try
            {
                var table = BuildDataTable();

                DataTable results;

                results = await SfRestHelper.DescribeGlobal(connection);

                DataTableToDataTable(table, results);

                return table;
            }
            catch (Exception ex)
            {
                throw new SfException(ex.Message, ex.InnerException ?? ex);
            }
        }

        private static DataTable BuildDataTable()
        {
            var table = new DataTable("Tables");

            var columns = table.Columns;

            columns.Add("TABLE_NAME", typeof(string));
            columns.Add("IS_READABLE", typeof(bool));
            columns.Add("IS_WRITEABLE", typeof(bool));

            return table;
        }

        private static void DataTableToDataTable(DataTable table, DataTable results)
        {
            foreach (DataRow row in results.Rows)
            {
                // bool.Parse needs the queryable, updateable and createable values to read true or
                // false, in any letter case; other text throws FormatException. An object that can
                // be created but not updated still counts as writeable.
                table.Rows.Add(row["name"].ToString(), bool.Parse(row["queryable"].ToString()),
                    bool.Parse(row["updateable"].ToString()) || bool.Parse(row["createable"].ToString()));
            }
        }
    }
}
