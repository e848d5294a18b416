/*
 * Keeps a SQLite table of helper agents in step with the project's .agnt template files. Each
 * project event override inspects the affected files, upserts or deletes the matching row, and
 * then returns the base class result unchanged. A file counts as a helper agent only if it loads
 * and its template type is HelperAgent. The database file sits beside the project file and is
 * created on first use from a SQL script. One HelperAgentPersister is created lazily and shared by
 * the update and delete paths.
 */
using System.IO;
using System.Reflection;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Oql;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Versioning;
using Selmerel.Persistence;

namespace Selmerel.QueryEditor.AI
{
    public class ProjectObserverHelperAgent : ProjectObserverBase
    {
        private const string CreateTableScript = "CreateHelperAgentTable.sql";

        private HelperAgentPersister _persister;

        public override bool Added(ProjectItem[] items, ProjectItemFolder container)
        {
            foreach (var projectItem in items)
            {
                if (projectItem is ProjectItemFile file && IsHelperAgentTemplate(file))
                {
                    UpdateDatabase(file);
                }
            }

            return base.Added(items, container);
        }

        /// <summary>
        /// Only the extension is tested here, not the template type, so the file is not loaded and
        /// every deleted .agnt path is removed by file path, whatever its template type.
        /// </summary>
        public override bool Deleted(ProjectItem[] items, ProjectItemFolder container)
        {
            foreach (var projectItem in items)
            {
                if (projectItem is ProjectItemFile file && file.Name.EndsWith(FileType.Agnt.GetExtention()))
                {
                    DeleteFromDatabase(file);
                }
            }

            return base.Deleted(items, container);
        }

        public override bool Saved(ProjectItemFile item)
        {
            if (IsHelperAgentTemplate(item))
            {
                UpdateDatabase(item);
            }

            return base.Saved(item);
        }

        public override bool Renamed(ProjectItem item, ProjectItemFolder container, string previousName)
        {
            if (item is ProjectItemFile file && IsHelperAgentTemplate(file))
            {
                UpdateDatabase(file);
            }

            return base.Renamed(item, container, previousName);
        }

        public override bool Moved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer)
        {
            if (item is ProjectItemFile file && IsHelperAgentTemplate(file))
            {
                UpdateDatabase(file);
            }

            return base.Moved(item, container, previousContainer);
        }

        /// <summary>
        /// Unlike Deleted, exclusion loads each file and removes only helper-agent templates;
        /// Unexcluded puts them back through UpdateDatabase.
        /// </summary>
        public override bool Excluded(ProjectItem[] items, ProjectItemFolder container)
        {
            foreach (var projectItem in items)
            {
                if (projectItem is ProjectItemFile file && IsHelperAgentTemplate(file))
                {
                    DeleteFromDatabase(file);
                }
            }

            return base.Excluded(items, container);
        }

        public override bool Unexcluded(ProjectItem[] items, ProjectItemFolder container)
        {
            foreach (var projectItem in items)
            {
                if (projectItem is ProjectItemFile file && IsHelperAgentTemplate(file))
                {
                    UpdateDatabase(file);
                }
            }

            return base.Unexcluded(items, container);
        }

        public override bool StatusChanged(ProjectItem[] items, ProjectItemFolder container)
        {
            foreach (var projectItem in items)
            {
                if (projectItem is ProjectItemFile file && IsHelperAgentTemplate(file))
                {
                    UpdateDatabase(file);
                }
            }

            return base.StatusChanged(items, container);
        }

        /// <summary>
        /// Any failure while loading the template, such as a missing file or bad XML, is caught and
        /// treated as "not a helper agent", so an unreadable file causes no database change.
        /// </summary>
        private bool IsHelperAgentTemplate(ProjectItemFile file)
        {
            if (!file.Name.EndsWith(FileType.Agnt.GetExtention()))
            {
                return false;
            }

            try
            {
                string path = Project.GetPath(file);

                var persister = new AiTemplateDocumentPersister();
                var persistenceModel = persister.LoadXmlFromFile(path);

                return persistenceModel.Template.TemplateType == AiTemplateType.HelperAgent;
            }
            catch
            {
                return false; //load failed
            }
        }

        /// <summary>
        /// Loads the template, then the resource catalog found from the template's path, and
        /// upserts a HelperAgent named from the catalog's name and namespace. Unlike
        /// IsHelperAgentTemplate, nothing here is caught, so a load or database failure reaches the
        /// caller of the event override.
        /// </summary>
        private void UpdateDatabase(ProjectItemFile file)
        {
            var dbInfo = GetDbInfo();
            if (dbInfo == null)
            {
                return;
            }

            string path = Project.GetPath(file);

            // The stream is opened read-only and held open while the template and catalog are
            // loaded; it is closed when the block ends.
            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                var persister = new AiTemplateDocumentPersister();
                var templateDocument = persister.LoadXmlFromFile(path);

                var handler = new ResourceCatalogPathHandler();

                string catalogFilePath = ResourceCatalogPathHandler.GetCatalogFilePath(path);

                var catalogPersister = new CatalogDocumentPersister();
                var catalogDocument = catalogPersister.LoadXmlFromFile(catalogFilePath);

                var agent = new HelperAgent(
                                            name: handler.GetArtifactPath(catalogDocument.Name,catalogDocument.Namespace),
                                            filePath: path,
                                            template: templateDocument.Template);

                // The persister is built once, from the DatabaseInfo of the first call that
                // reaches here, and is reused by every later update or delete on this observer.
                if (_persister == null)
                {
                    _persister = new HelperAgentPersister(dbInfo);
                }

                // Each upsert opens a new connection and disposes of it straight away.
                using (var dbConnection = dbInfo.CreateAndOpenConnection())
                {
                    _persister.Upsert(agent, dbConnection);
                }
            }
        }

        /// <summary>
        /// Removes rows by the file's project path alone, so the file does not need to exist or
        /// load; with no project or database nothing happens.
        /// </summary>
        private void DeleteFromDatabase(ProjectItemFile file)
        {
            var dbInfo = GetDbInfo();
            if (dbInfo == null)
            {
                return;
            }

            string path = Project.GetPath(file);

            if (_persister == null)
            {
                _persister = new HelperAgentPersister(dbInfo);
            }

            using (var dbConnection = dbInfo.CreateAndOpenConnection())
            {
                _persister.DeleteByFilePath(path, dbConnection);
            }
        }

        /// <summary>
        /// Returns null when there is no project or no database path, and both database methods
        /// then return without doing anything.
        /// </summary>
        private DatabaseInfo GetDbInfo()
        {
            if (Project == null || Project.Name.IsNullOrEmpty()) return null;

            string dbFilePath = GetSqliteFile();

            if (dbFilePath.IsNullOrEmpty()) return null;

            return new DatabaseInfo
            {
                FilePath = dbFilePath,
                DataProvider = DataProviderType.Sqlite
            };
        }

        /// <summary>
        /// Project.Name is used as the project file path. For a project file "Sales" with any
        /// extension in some folder, the result is "Sales" plus the ProjectDatabase extension in
        /// that same folder. If the file is missing it is built here, so reading the path also
        /// creates the database.
        /// </summary>
        private string GetSqliteFile()
        {
            if (Project == null || Project.Name.IsNullOrEmpty()) return string.Empty;

            var projectPath = Project.Name;

            var projectDir = FilePath.GetDirectoryName(projectPath);
            var projectFileName = FilePath.GetFileNameWithoutExtension(projectPath);

            var sqlitePath = FilePath.Combine(projectDir ?? string.Empty, projectFileName + FileType.ProjectDatabase.GetExtention());

            if (!FilePath.FileExists(sqlitePath))
            {
                BuildSqliteFile(sqlitePath);
            }

            return sqlitePath;
        }

        /// <summary>
        /// With Version=3 in the connection string, SQLite creates the file on Open if it does not
        /// exist. The script is read from CreateHelperAgentTable.sql beside this assembly and run
        /// as one command, so a missing script throws before any table exists.
        /// </summary>
        private void BuildSqliteFile(string path)
        {
            string databaseConnectionString = "Data Source=" + path + ";Version=3;";
            using (var databaseConnection = new System.Data.SQLite.SQLiteConnection(databaseConnectionString))
            {
                databaseConnection.Open();

                string createTableQuery = File.ReadAllText(
                    FilePath.Combine(FilePath.GetDirectoryName(GetType().Assembly.Location), CreateTableScript));
                using (var createTableCommand = databaseConnection.CreateCommand())
                {
                    createTableCommand.CommandText = createTableQuery;
                    createTableCommand.ExecuteNonQuery();
                }
            }
        }
    }
}
