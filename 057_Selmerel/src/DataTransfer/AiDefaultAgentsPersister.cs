/*
 * Stores default agent records in a SQLite file through the DbPersister2 base class, keyed by
 * AgentResourcePath. The constructor builds a SQLite DatabaseInfo for the given path and, only
 * when asked, creates the file and the AiDefaultAgents table. AddOrUpdateFlow looks up a row by
 * resource path and then updates or inserts it, all inside one connection and transaction, so the
 * check and the write commit or roll back together. Each public read opens its own connection: one
 * lists every agent sorted by AgentName, and the others look up a single agent by path, either
 * throwing or returning a flag when there is no match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;
using Selmerel.Database;

namespace Selmerel.DataTransfer
{
    public class AiDefaultAgentsPersister : DbPersister2<DefaultAgentInfo>
    {
        private readonly string _dbPath;

        public AiDefaultAgentsPersister(string dbPath, bool createIfNotExists = false) : base(CreateDatabaseInfo(dbPath))
        {
            _dbPath = dbPath;
            DbInfo.Database = dbPath;

            if (createIfNotExists)
            {
                // Runs only when createIfNotExists is true; with the default false a missing file
                // or table is left as is, and later queries run against whatever exists at the
                // path.
                EnsureDatabaseExists();
            }
        }

        /// <summary>
        /// Static because it must run before the base constructor; FilePath and Database both hold
        /// the path, and a provider from SqliteDbProviderDriver is attached.
        /// </summary>
        private static DatabaseInfo CreateDatabaseInfo(string dbPath)
        {
            var dbInfo = new DatabaseInfo
            {
                FilePath = dbPath,
                DataProvider = DataProviderType.Sqlite,
                Database = dbPath
            };

            var driver = new SqliteDbProviderDriver();
            var provider = driver.CreateProvider();

            dbInfo.SetDbProvider(provider);

            return dbInfo;
        }

        private void EnsureDatabaseExists()
        {
            // The file is created only when absent, but the table step runs every time; it is
            // harmless to repeat because both statements use IF NOT EXISTS.
            if (!FilePath.FileExists(_dbPath))
            {
                // The cast relies on CreateDatabaseInfo having attached a SQLite provider.
                var provider = (SqliteDbProvider)DbInfo.GetProvider();
                provider.CreateDatabase(_dbPath, DbInfo, true);
            }

            CreateTableIfNotExists();
        }

        private void CreateTableIfNotExists()
        {
            using (var connection = CreateAndOpenConnection())
            {
                // Table and index are created in one transaction, so a failure in either rolls
                // back both and the exception is rethrown.
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // The UNIQUE constraint makes a second insert with the same
                        // AgentResourcePath fail, which is why AddOrUpdateFlow checks for an
                        // existing row first.
                        var createTableSql = @"
                CREATE TABLE IF NOT EXISTS AiDefaultAgents (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    AgentName TEXT NOT NULL,
                    AgentResourcePath TEXT NOT NULL UNIQUE,
                    AgentType TEXT NOT NULL,
                    XmlFileData TEXT NOT NULL,
                    CreatedAt DATETIME DEFAULT CURRENT_TIMESTAMP,
                    UpdatedAt DATETIME DEFAULT CURRENT_TIMESTAMP
                );
            ";

                        DbInfo.GetProvider().ExecuteNonQuery(createTableSql, connection, transaction);

                        var createIndexSql = @"
                CREATE INDEX IF NOT EXISTS IX_AiDefaultAgents_AgentResourcePath 
                ON AiDefaultAgents(AgentResourcePath);
            ";

                        DbInfo.GetProvider().ExecuteNonQuery(createIndexSql, connection, transaction);
                        transaction.Commit();
                    }
                    catch
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
            }
        }

        public void AddOrUpdateFlow(DefaultAgentInfo flowInfo)
        {
            using (var connection = CreateAndOpenConnection())
            {
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // The lookup shares the write's connection and transaction so that the
                        // existence check and the following Update or Save belong to the same
                        // transaction.
                        var existingFlow = GetAgentByResourcePathInternal(flowInfo.AgentResourcePath, connection, transaction);

                        if (existingFlow != null)
                        {
                            // Copying Id makes Update target the stored row, and CreatedAt keeps
                            // its first value; note that the caller's object is changed in place.
                            flowInfo.Id = existingFlow.Id; 
                            flowInfo.CreatedAt = existingFlow.CreatedAt; 
                            flowInfo.UpdatedAt = DateTime.UtcNow; 

                            Update(flowInfo, connection, transaction);
                        }
                        else
                        {
                            // New rows get both timestamps in UTC from the code rather than from
                            // the column defaults.
                            flowInfo.CreatedAt = DateTime.UtcNow;
                            flowInfo.UpdatedAt = DateTime.UtcNow;

                            Save(flowInfo, connection,transaction);
                        }
                        transaction.Commit();
                    }
                    catch
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
            }
        }

        public IEnumerable<DefaultAgentInfo> GetAllDefaultAgents()
        {
            using (var connection = CreateAndOpenConnection())
            {
                using (var transaction = connection.BeginTransaction())
                {
                    // ToList materializes the rows before the connection and transaction are
                    // disposed; the transaction is never committed because it is only read from.
                    var flows = FetchAll(connection, transaction).OrderBy(f => f.AgentName).ToList();
                    return flows;
                }
            }
        }

        public DefaultAgentInfo GetAgentByAgentPath(string agentResourcePath)
        {
            using (var connection = CreateAndOpenConnection())
            {
                var result = GetAgentByResourcePathInternal(agentResourcePath, connection);
                if (result == null)
                {
                    // A missing path is reported as FileNotFoundException here, whereas FlowExists
                    // returns false for the same case.
                    throw new FileNotFoundException($"Flow not found for path: {agentResourcePath}");
                }
                return result;
            }
        }


        public bool FlowExists(string agentResourcePath)
        {
            using (var connection = CreateAndOpenConnection())
            {
                var result = GetAgentByResourcePathInternal(agentResourcePath, connection);
                return result != null;
            }
        }

        private DefaultAgentInfo GetAgentByResourcePathInternal(string agentResourcePath, IDbConnection connection,
            IDbTransaction transaction = null)
        {
            // Queries the AgentResourcePath column for the given value; the callers treat a null
            // result as no matching row.
            return LoadWithNameValue("AgentResourcePath", agentResourcePath, connection, transaction);
        }
    }
}
