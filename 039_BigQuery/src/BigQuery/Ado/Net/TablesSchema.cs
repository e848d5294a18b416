/*
 * Lists the tables of one dataset as a single-column Tables DataTable. GetTables requires
 * restrictionValues[0] to name a dataset. It then runs GetTableList on a thread-pool task and
 * blocks on the result inside a static lock, so only one listing runs at a time across all
 * connections. GetTableList reads the client's whole table listing and adds one row per table ID,
 * turning failures into BqException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Selmerel.Localization;
using Google;
using Google.Cloud.BigQuery.V2; //NuGet package

namespace BigQuery.Ado.Net
{
    public class TablesSchema
    {
        /// <summary>
        /// Static, so it is shared by every caller and every connection.
        /// </summary>
        private static readonly object _Locker = new object();

        public static DataTable GetTables(BqConnection connection, string[] restrictionValues)
        {
            if (restrictionValues[0] == null || string.IsNullOrEmpty(restrictionValues[0]))
            {
                throw new BqException(Localizable.Messages.BigQueryDatasetEmpty.Text);
            }

            lock (_Locker)
            {
                var tables = Task.Run(async () => await GetTableList(connection, restrictionValues));

                // Wait rethrows failures wrapped in an AggregateException, so a BqException from
                // GetTableList reaches the caller inside one.
                tables.Wait();

                return tables.Result;
            }
        }

        private static async Task<DataTable> GetTableList(BqConnection connection, string[] restrictionValues)
        {
            try
            {
                var dataTable = BuildDataTable();

                // ToList forces every page of the listing to be fetched inside the try, so errors
                // raised while paging are handled by the catch below.
                List<BigQueryTable> results = connection.Client.ListTables(restrictionValues[0]).ToList();
                ListToDataTable(dataTable, results);
                return dataTable;
            }
            catch (Exception e)
            {
                // Unauthorized responses become the localized credentials message; every other
                // error keeps its message and wraps its inner exception.
                if (e is GoogleApiException && ((GoogleApiException)e).HttpStatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new BqException(Localizable.Messages.BigQueryInvalidOrExpiredCred.Text, e);
                }
                throw new BqException(e.Message, e?.InnerException ?? e);
            }
        }

        private static DataTable BuildDataTable()
        {
            DataTable dataTable = new DataTable("Tables");
            dataTable.Columns.Add("TABLE_NAME", typeof(string));
            return dataTable;
        }

        private static void ListToDataTable(DataTable table, List<BigQueryTable> results)
        {
            foreach (var result in results)
            {
                // Only the table ID is stored, not its dataset or project.
                table.Rows.Add(result.Reference.TableId);
            }
        }
    }
}
