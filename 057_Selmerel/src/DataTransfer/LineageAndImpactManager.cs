/*
 * Serves lineage requests for a host. It turns a server, database, table and optional column into
 * a lineage path, hands that path to a manager built by LineageManagerFactory, and returns the
 * graph and grid that manager builds. The lineage and impact flags both come from one
 * LineageGraphMode, and Both turns each of them on. Listing servers reloads the shared lineage
 * graph from its file. The database and column lookups open a provider from the stored server
 * details, with the stored password passed through Encrypt.Decrypt first. LineageConstants holds
 * the lineage file extension and the file name built from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.DataTransfer
{
    public class LineageAndImpactManager
    {
        /// <summary>
        /// Host passed to every manager the factory builds; the base manager reads the lineage file
        /// location from its cluster settings.
        /// </summary>
        private readonly IServerComponentHost _Host;

        public LineageAndImpactManager(IServerComponentHost host)
        {
            _Host = host;
        }

        /// <summary>
        /// Document mode is not accepted here, because GetLineageItemPath throws InvalidLineageMode
        /// for it, so document lineage has to go through GetLineageAndImpactGraphUsingPath. Field
        /// mode also needs a non-blank columnName.
        /// </summary>
        public LineageVisualizer GetLineageAndImpactGraph(LineageViewMode mode, LineageServerInfo dbInfo, string tableName, LineageGraphMode graphType, string databaseName, bool hideAllTransformations = false, string? columnName = null)
        {
            try
            {
                var path = GetLineageItemPath(mode, dbInfo, tableName, databaseName, columnName);

                // Every manager is a LineageManagerBase, so building one reloads the shared main
                // graph from the lineage file and derives its filtered graph before any graph is
                // requested.
                var manager = LineageManagerFactory.GetLineageManager(mode, path, hideAllTransformations, _Host);

                // Example: Lineage gives (true, false), Impact gives (false, true) and Both gives
                // (true, true); any other value gives (false, false).
                var showLineage = graphType == LineageGraphMode.Lineage || graphType == LineageGraphMode.Both;
                var showImpact = graphType == LineageGraphMode.Impact || graphType == LineageGraphMode.Both;

                var result = manager.GetGraphAndGrid(showLineage, showImpact);

                return result;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Takes a ready-made lineage path, so every mode the factory accepts works here, Document
        /// included.
        /// </summary>
        public LineageVisualizer GetLineageAndImpactGraphUsingPath(LineageViewMode mode, LineageGraphMode graphType, string path, bool hideAllTransformations = false)
        {
            try
            {
                var manager = LineageManagerFactory.GetLineageManager(mode, path, hideAllTransformations, _Host);
                
                var showLineage = graphType == LineageGraphMode.Lineage || graphType == LineageGraphMode.Both;
                var showImpact = graphType == LineageGraphMode.Impact || graphType == LineageGraphMode.Both;

                var result = manager.GetGraphAndGrid(showLineage, showImpact);

                return result;
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Reloads the static main graph on each call, so the servers and last-run time reflect the
        /// file at that moment, and later MainGraphSource reads by any manager see the reloaded
        /// graph.
        /// </summary>
        public LineageServerAndLastRunDTO GetLineageServersAndLastRun()
        {
            try
            {
                LineageManagerBase.InitializeMainGraphSource(_Host);

                var infos = LineageManagerBase.MainGraphSource.ServerInfos;
                var date = LineageManagerBase.MainGraphSource.UpdateDtTm;

                return new LineageServerAndLastRunDTO { ServerInfo = infos, LastRun = date };
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// For a provider that connects without a database, the server's own list of databases is
        /// returned. For one that needs a database, a blank Database throws
        /// DatabaseConnectionIsRequired and a set one is returned as a one-item list.
        /// </summary>
        public List<string> GetLineageDatabases(LineageServerInfo info)
        {
            try
            {
                var dbInfo = new DatabaseInfo
                {
                    User = info.UserName,
                    Password = Encrypt.Decrypt(info.Password),
                    Server = info.ServerName,
                    DataProvider = GetDataProvider(info.DatabaseProvider),
                    Port = info.Port
                };

                var provider = dbInfo.GetProvider();

                if (string.IsNullOrWhiteSpace(dbInfo.Database) && provider != null && provider.NeedsDatabaseForConnection)
                {
                    throw new Exception(Localizable.Messages.DatabaseConnectionIsRequired.Text);
                }

                if (provider != null && !provider.NeedsDatabaseForConnection)
                {
                    // Cleared so the listing call receives connection details without a database
                    // name.
                    dbInfo.Database = "";
                    var databases = provider.GetDatabases(dbInfo);
                    // OfType<string> drops null and non-string entries from the provider's result.
                    return [.. databases.OfType<string>()];
                }

                return [dbInfo.Database];
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// Returns the column names in the order the table schema lists them. schema only feeds
        /// TableInfo, while databaseName and tableName go into both TableInfo and the connection
        /// details.
        /// </summary>
        public List<string> GetLineageDatabaseColumns(LineageServerInfo info, string databaseName, string schema, string tableName)
        {
            try
            {
                var dbInfo = new DatabaseInfo
                {
                    User = info.UserName,
                    Password = Encrypt.Decrypt(info.Password),
                    Server = info.ServerName,
                    DataProvider = GetDataProvider(info.DatabaseProvider),
                    Port = info.Port,
                    Database = databaseName,
                    TableName = tableName
                };

                var tableInfo = new TableInfo(tableName, schema, databaseName, info.ServerName);

                var table = dbInfo.GetProvider().GetTableSchema(tableInfo, dbInfo);

                var columns = table.Columns.Select(column => column.Name).ToList();

                return columns;
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// Object mode yields a table path, and Field mode with a non-blank column yields a column
        /// path; any other combination throws InvalidLineageMode. For a non-ADM provider the result
        /// is "Consolidated Data Source||" plus GetDetailWithTableName, with "||" and the column
        /// name appended in Field mode. For ADM providers the resolver can return null.
        /// </summary>
        private string GetLineageItemPath(LineageViewMode mode, LineageServerInfo dbInfo, string tableName, string databaseName, string? columnName)
        {
            try
            {
                var dbInfoClone = new DatabaseInfo
                {
                    Port = dbInfo.Port,
                    Server = dbInfo.ServerName,
                    DataProvider = GetDataProvider(dbInfo.DatabaseProvider),
                    User = dbInfo.UserName,
                    Password = Encrypt.Decrypt(dbInfo.Password),
                    TableInfo = new TableInfo { Name = tableName },
                    Database = databaseName
                };

                if (mode == LineageViewMode.Object)
                {
                    var pathResolver = new PathResolver();

                    var path = pathResolver.GetTablePath(dbInfoClone);

                    return path;
                }

                if (mode == LineageViewMode.Field && !string.IsNullOrWhiteSpace(columnName))
                {
                    dbInfoClone.TableInfo = new TableInfo { Name = tableName };
                    var column = new TableColumn { Name = columnName };

                    var pathResolver = new PathResolver();

                    var path = pathResolver.GetColumnPath(dbInfoClone, column);

                    return path;
                }

                throw new Exception(Localizable.Messages.InvalidLineageMode.Text);
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// Enum.Parse matches member names case-sensitively and also accepts numeric strings. An
        /// unknown name throws ArgumentException and null throws ArgumentNullException, and either
        /// reaches the caller unchanged.
        /// </summary>
        private DataProviderType GetDataProvider(string dbProvider)
        {
            try
            {
                return (DataProviderType)Enum.Parse(typeof(DataProviderType), dbProvider);
            }
            catch
            {
                throw;
            }
        }
    }

    /// <summary>
    /// FileName is computed once, during type initialization, from Extension. Static fields
    /// initialize in textual order, so Extension must stay above FileName; below it, FileName would
    /// become "ServerLineage.". Later assignments to Extension do not change FileName.
    /// </summary>
    public static class LineageConstants
    {
        public static string Extension = "lin";
        public static string FileName = $"ServerLineage.{Extension}";
    }
}
