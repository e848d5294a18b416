/*
 * Detects whether the ServerProfile table already has the upgraded layout. IsUpgradedRepository
 * first lists the table's column names with a provider-specific catalog query. Only if
 * ComponentTypes is among them does it read that column's values, since GetComponentTypesQuery
 * selects the column directly. The repository counts as upgraded when PublishingProperties also
 * exists and every ComponentTypes value parses as XML. Only SQL Server and PostgreSQL are handled.
 */
using System;
using System.Data;
using System.Xml.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Oql;
using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace Selmerel.Transfer
{
    public class LegacyServerProfilePersister : DbPersisterWithParams<LegacyServerProfile>
    {
        public LegacyServerProfilePersister(DatabaseInfo dbInfo) : base(dbInfo, true, true, true)
        {

        }

        public bool IsUpgradedRepository()
        {
            string query = GetQuery();
            List<string> values = GetValuesFromDatabase(query);

            if (values.Contains("ComponentTypes"))
            {
                string componentTypesQuery = GetComponentTypesQuery();
                List<string> componentTypes = GetValuesFromDatabase(componentTypesQuery);

                // All is true on an empty list, so a table with both columns and no rows counts as
                // upgraded; a single null or non-XML value makes the result false.
                return values.Contains("PublishingProperties") && componentTypes.All(IsXml);
            }

            return false;
        }

        private List<string> GetValuesFromDatabase(string query)
        {
            // The SqlCommand only carries the text. The provider builds the real command on the
            // connection it opened, and the reader, command and connection are disposed after
            // reading.
            var command = new SqlCommand { CommandText = query };

            using (var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.ReadOnly))
            {
                var provider = DbInfo.GetProvider();

                using (var hostCommand = provider.CreateCommand(command.CommandText, connection))
                {
                    using var reader = provider.ExecuteReader(hostCommand);
                    var values = new List<string>();
                    while (reader.Read())
                    {
                        // Reads the first column as a string; a NULL value is kept as null.
                        values.Add(reader.IsDBNull(0) ? null : reader.GetString(0));
                    }

                    return values;
                }
            }
        }

        /// <summary>
        /// XDocument.Parse throws on malformed text and on null, so any such value gives false.
        /// </summary>
        private bool IsXml(string input)
        {
            try
            {
                XDocument.Parse(input);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private string GetQuery()
        {
            string query;

            // SQL Server looks up user tables (TYPE 'U') named ServerProfile in any schema, while
            // PostgreSQL looks only in the public schema. Any other provider throws.
            switch (DbInfo.GetProvider().ProviderType)
            {
                case DataProviderType.SqlServer:
                    query = $"SELECT COL.NAME FROM SYS.COLUMNS COL " +
                             $"INNER JOIN SYS.TABLES TAB ON TAB.OBJECT_ID = COL.OBJECT_ID AND TAB.NAME = '{"ServerProfile"}' " +
                             $"AND TAB.TYPE = 'U'";
                    break;
                case DataProviderType.PostgreSql:
                    query = $"SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = '{"public"}' AND TABLE_NAME = '{"ServerProfile"}';";
                    break;
                default:
                    throw new Exception(Localizable.Messages.TheSelectedDataProviderIsNotSupported.Text);
            }

            return query;
        }
        
        
        // In order to use this query, please first make sure that this column exists. You can use the above given method for this purpose.
        private string GetComponentTypesQuery()
        {
            var provider = DbInfo.GetProvider();
            // The provider builds the table and column names, so they get its quoting and default
            // schema.
            string tableName = provider.BuildTableName(provider.GetDefaultSchema(DbInfo), "ServerProfile");
            string columnName = provider.BuildColumnName("ComponentTypes");
            string query = $"SELECT {columnName} FROM {tableName}";
            return query;
        }
    }
}
