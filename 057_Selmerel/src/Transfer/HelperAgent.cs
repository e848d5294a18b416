/*
 * Stores helper agents, each a name, a file path and an AiTemplate, in a project database and
 * hands out their templates. HelperAgentPersister builds on DbPersister2 to load, list and delete
 * rows by the FilePath or Name column. SqliteHelperAgentProvider opens a new connection for each
 * call, queries through the persister and returns only the templates. BuildDbInfo derives the
 * SQLite file path from a project's Name and throws if that file is missing.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Oql;
using Selmerel.Transfer.AiAgent;
using Selmerel.Versioning;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    public class HelperAgent
    {
        public string Name { get; set; }

        public string FilePath { get; set; }

        public AiTemplate Template { get; set; }

        /// <summary>
        /// Empty strings and a new AiTemplate mean an unfilled agent has no null members.
        /// </summary>
        public HelperAgent()
        {
            Name = string.Empty;
            FilePath = string.Empty;
            Template = new AiTemplate();
        }

        public HelperAgent(string name, string filePath, AiTemplate template)
        {
            Name = name;
            FilePath = filePath;
            Template = template;
        }
    }

    /// <summary>
    /// Provides persistence operations for HelperAgent objects
    /// </summary>
    public class HelperAgentPersister : DbPersister2<HelperAgent>
    {
        /// <summary>
        /// One XmlSerializer for AiTemplate is shared by SerializeTemplate and DeserializeTemplate,
        /// which round-trip a template through an XML string.
        /// </summary>
        private readonly XmlSerializer _templateSerializer = new XmlSerializer(typeof(AiTemplate));

        public HelperAgentPersister(DatabaseInfo dbInfo) : base(dbInfo, true)
        {
        }

        private AiTemplate DeserializeTemplate(string xml)
        {
            using var reader = new StringReader(xml);
            return (AiTemplate)_templateSerializer.Deserialize(reader);
        }

        private string SerializeTemplate(AiTemplate template)
        {
            using var writer = new StringWriter();
            _templateSerializer.Serialize(writer, template);
            return writer.ToString();
        }

        public HelperAgent GetByFilePath(string filePath, System.Data.IDbConnection connection, System.Data.IDbTransaction transaction = null)
        {
            // The "FilePath" column is matched against the given value, within the caller's
            // connection and optional transaction.
            return LoadWithNameValue("FilePath", filePath, connection, transaction);
        }

        public IEnumerable<HelperAgent> GetAll(System.Data.IDbConnection connection, System.Data.IDbTransaction transaction = null)
        {
            return FetchAll(connection, transaction);
        }

        public void DeleteByFilePath(string filePath, System.Data.IDbConnection connection, System.Data.IDbTransaction transaction = null)
        {
            // The load runs first, so an unknown path does nothing; both steps share the given
            // connection and transaction.
            var item = GetByFilePath(filePath, connection, transaction);
            if (item != null)
            {
                Delete(item, connection, transaction);
            }
        }
    }

    /// <summary>
    /// SQLite implementation of IProvidesHelperAgents that retrieves helper agents from the project's internal SQLite database
    /// </summary>
    public class SqliteHelperAgentProvider : IProvidesHelperAgents
    {
        private readonly HelperAgentPersister _persister;

        public SqliteHelperAgentProvider(DatabaseInfo dbInfo)
        {
            _persister = new HelperAgentPersister(dbInfo);
        }

        public AiTemplate[] GetHelperAgents()
        {
            // The connection lives until the method returns, and ToArray enumerates the results
            // before that point.
            using var connection = _persister.DbInfo.CreateAndOpenConnection();
            var helperAgents = _persister.GetAll(connection);
            return helperAgents.Select(ha => ha.Template).ToArray();
        }

        public AiTemplate GetHelperAgent(string agentName)
        {
            using var connection = _persister.DbInfo.CreateAndOpenConnection();
            // Unlike the list call, a missing name is an error: a null load result becomes an
            // exception that carries the requested name.
            var helperAgent = _persister.LoadWithNameValue("Name", agentName, connection);
            if (helperAgent == null)
            {
                throw new Exception($"Helper agent not found for name: {agentName}");
            }
            return helperAgent.Template;
        }

        /// <summary>
        /// Builds the DatabaseInfo for the SQLite database based on the project path
        /// </summary>
        private DatabaseInfo BuildDbInfo(Project project)
        {
            // Use the project name directly (it contains the full path)
            if (project == null || string.IsNullOrEmpty(project.Name))
            {
                throw new InvalidOperationException("Project is not initialized");
            }

            var projectPath = project.Name;

            // Get the directory of the project file, then construct the SQLite database path
            var projectDirectory = FilePath.GetDirectoryName(projectPath, true);
            var projectFileNameWithoutExtension = FilePath.GetFileNameWithoutExtension(projectPath);
            // For a Name of dir/Sales.abc, this combines dir with "Sales" plus the
            // DatastoreProject extension. A null directory is replaced with an empty string before
            // combining.
            var sqliteDbPath = FilePath.Combine(projectDirectory ?? string.Empty, projectFileNameWithoutExtension + FileType.DatastoreProject.GetExtention());
            
            if (!FilePath.FileExists(sqliteDbPath))
            {
                throw new InvalidOperationException("SQLite database file not found");
            }

            return new DatabaseInfo
            {
                FilePath = sqliteDbPath,
                DataProvider = DataProviderType.Sqlite
            };
        }
    }
}
