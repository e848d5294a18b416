/*
 * Builds the Tables schema collection from the Salesforce global describe. The full list is cached
 * per connection string in static dictionaries shared by every connection in the process. One lock
 * guards both dictionaries and the whole lookup, so concurrent callers wait while one of them
 * refreshes. When restrictionValues[2] names an object, a one-row table is built from that
 * object's own describe; otherwise the cached full table is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Salesforce.WebReference;

namespace Salesforce.Ado.Net.Legacy
{
    internal class TablesSchema
    {
        /// <summary>
        /// Keyed by connection string. _LastCached records when each entry was built and is written
        /// together with _Cache.
        /// </summary>
        private static readonly Dictionary<string, DataTable> _Cache = new Dictionary<string, DataTable>();
        private static readonly Dictionary<string, DateTime> _LastCached = new Dictionary<string, DateTime>();

        private static readonly object _Locker = new Object();

        public static DataTable GetTables(SfConnection connection, string[] restrictionValues)
        {
            lock (_Locker)
            {
                // A missing entry, or one older than the connection's refresh interval, triggers a
                // full describeGlobal. This refresh runs even when only a single object is
                // requested.
                if (!_Cache.ContainsKey(connection.ConnectionString) ||
                    CacheNeedsUpdate(connection.ConnectionString, connection))
                {
                    _Cache[connection.ConnectionString] = GetTables(connection, restrictionValues, true);
                    _LastCached[connection.ConnectionString] = DateTime.Now;
                }
                // restrictionValues must have at least three elements, because index 2 is read
                // here.
                if (string.IsNullOrEmpty(restrictionValues[2]))
                {
                    // Every caller with this connection string gets the same cached DataTable
                    // instance until the next refresh.
                    return _Cache[connection.ConnectionString];
                }

                var dataTable = BuildDataTable();
                DescribeSObjectResult result = connection.GetsObject(restrictionValues[2]); 
                 AddToDataTable(dataTable, new[] { result});
                return dataTable;
            }
        }

        private static bool CacheNeedsUpdate(string connectionString,
            SfConnection connection)
        {
            // An interval of 0 means cached entries never expire. For example, with 300 an entry
            // built at time T is rebuilt on the first call after T plus 300 seconds.
            if (connection.CacheRefreshInterval != 0)
            {
                return _LastCached.ContainsKey(connectionString) &&
                       _LastCached[connectionString].AddSeconds(connection.CacheRefreshInterval) < DateTime.Now;
            }

            return false;
        }

        private static DataTable GetTables(SfConnection connection, string[] restrictionValues, bool getFlags)
        {
            try
            {
                DescribeGlobalResult result = connection.Server.describeGlobal();

                DataTable dataTable = BuildDataTable();

                var values = result.sobjects;
                    AddToDataTable(dataTable, values);
              
                return dataTable;
            }
            catch (Exception e)
            {
                throw new SfException(e.Message, e);
            }
        }

        private static DataTable BuildDataTable()
        {
            var dataTable = new DataTable("Tables")
            {
                Columns =
                {
                    {"TABLE_NAME", typeof (string)},
                    {"IS_READABLE", typeof (bool)},
                    {"IS_WRITEABLE", typeof (bool)}
                }
            };
            return dataTable;
        }

        private static void AddToDataTable(DataTable table, DescribeGlobalSObjectResult[] results)
        {
            foreach (var result in results)
            {
                // Values are positional and must follow the column order from BuildDataTable.
                // IS_WRITEABLE is true when the object can be either updated or created.
                table.Rows.Add(new object[]
                {
                    result.name,
                    result.queryable,
                    (result.updateable || result.createable)
                });
            }
        }

        /// <summary>
        /// Uses the same row layout, here for a full single-object describe result instead of a
        /// global summary entry.
        /// </summary>
        private static void AddToDataTable(DataTable table, DescribeSObjectResult[] results)
        {
            foreach (var result in results)
            {
                table.Rows.Add(new object[]
                {
                    result.name,
                    result.queryable,
                    (result.updateable || result.createable)
                });
            }
        }
    }
}
