using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Builds the DDL of a data model's entity tables in the model's database: CREATE TABLE for
    /// every entity, or, for a sync, CREATE TABLE for the tables the database lacks and ALTER TABLE
    /// ADD for the columns an existing table lacks. Scripts can be written to FilePath or run.
    /// </summary>
    public class DataModelSchemaGenerator
    {
        private readonly DataModelDocumentBase Document;

        /// <summary>
        /// Set for generators run on the server, which trace the statements they run to a trace
        /// session.
        /// </summary>
        private readonly bool IsRuntime;

        public DataModelSchemaGenerator(DataModelDocumentBase document, string filePath = null)
        {
            Document = document;
            FilePath = filePath;
        }

        public DataModelSchemaGenerator(DataModelDocumentBase document, bool isRuntime)
        {
            Document = document;
            IsRuntime = isRuntime;
        }

        public string FilePath { get; }

        private DatabaseInfo DbInfo => Document.DbInfo;

        private IDbProvider Provider => DbInfo.GetProvider();

        /// <summary>
        /// The entity tables of the named actions in model order; null names means every table.
        /// </summary>
        private IEnumerable<DataModelItemDataEntityTable> GetEntityTables(IEnumerable<string> actionNames)
        {
            var names = actionNames?.ToHashSet();
            return Document.Actions
                .Where(action => names == null || names.Contains(action.Name))
                .Select(action => action.ItemData)
                .OfType<DataModelItemDataEntityTable>();
        }

        /// <summary>
        /// A table without its own schema is created in the model's schema.
        /// </summary>
        private Table CreateTable(DataModelItemDataEntityTable entity)
        {
            var tableInfo = new TableInfo(entity.TableInfo);
            if (string.IsNullOrWhiteSpace(tableInfo.Schema))
            {
                tableInfo.Schema = DbInfo.Schema;
            }

            return entity.DbLayout.CreateTable(tableInfo);
        }

        public List<SqlBase> GenerateCreate(List<string> actionNames)
        {
            return GetEntityTables(actionNames)
                .Select(entity => (SqlBase)new SqlCreateTable(CreateTable(entity)))
                .ToList();
        }

        /// <summary>
        /// Writes the CREATE TABLE scripts to FilePath, one statement after another; returns false
        /// and writes nothing when no table was scripted.
        /// </summary>
        public bool GenerateCreateToFile(IEnumerable<string> actionNames)
        {
            var scripts = GetEntityTables(actionNames)
                .SelectMany(entity => Provider.GetCreateTableScript(CreateTable(entity), false))
                .ToArray();

            if (scripts.Length == 0)
            {
                return false;
            }

            File.WriteAllText(FilePath, string.Join(Environment.NewLine + Environment.NewLine, scripts));
            return true;
        }

        /// <summary>
        /// Tables missing from the database are created; an existing table gets the columns it
        /// lacks. Columns are never dropped or changed.
        /// </summary>
        public DataModelSchemaScripts GenerateSync(IEnumerable<string> actionNames = null)
        {
            var result = new DataModelSchemaScripts();

            foreach (var entity in GetEntityTables(actionNames))
            {
                var table = CreateTable(entity);
                var existing = Provider.GetTableSchema(new TableInfo(table), DbInfo);

                if (existing == null || !existing.IsValid)
                {
                    result.Scripts.Add(new SqlCommandWithDescription(new SqlCreateTable(table), "{0} {1}",
                        Localizable.Strings.CreatingTable, table.FullName));
                    continue;
                }

                var missingColumns = table.Columns.Where(column => !existing.Columns.Contains(column.Name)).ToList();
                if (missingColumns.Count > 0)
                {
                    result.Scripts.Add(new SqlCommandWithDescription(new SqlAlterTable(existing, missingColumns, AlterTableItemAction.Add),
                        "{0}: {1}", table.FullName, string.Join(", ", missingColumns.Select(column => column.Name))));
                }
            }

            return result;
        }

        /// <summary>
        /// AddDelta is the sync above. No other kind (foreign keys, indexes, constraints) is built
        /// here, so those throw NotSupportedException.
        /// </summary>
        public DataModelSchemaScripts GenerateSync(IEnumerable<string> actionNames, ScriptType scriptType)
        {
            if (scriptType != ScriptType.AddDelta)
            {
                throw new NotSupportedException(scriptType.ToString());
            }

            return GenerateSync(actionNames);
        }

        /// <summary>
        /// Writes the sync scripts' SQL to FilePath, one statement after another; returns false and
        /// writes nothing when nothing differs.
        /// </summary>
        public bool GenerateSyncToFile(IEnumerable<string> actionNames, ScriptType scriptType)
        {
            var scripts = GenerateSync(actionNames, scriptType).Scripts
                .Select(script => script.Command == null ? script.CommandText : DbInfo.CreateSqlCodeGenerator(script.Command).GenerateSql())
                .ToArray();

            if (scripts.Length == 0)
            {
                return false;
            }

            File.WriteAllText(FilePath, string.Join(Environment.NewLine + Environment.NewLine, scripts));
            return true;
        }

        /// <summary>
        /// Runs the scripts in order in one transaction; any failure rolls all of them back. With
        /// traceToSession each statement is also traced to the given trace session.
        /// </summary>
        public void Execute(IEnumerable<SqlCommandWithDescription> scripts, bool traceToSession, long traceSessionId)
        {
            var traceWriter = new NullTraceWriter();

            using var connection = DbInfo.CreateAndOpenConnection();
            using var transaction = connection.BeginTransaction();

            foreach (var script in scripts)
            {
                script.Run(DbInfo, traceWriter, connection, transaction);

                if (traceToSession || IsRuntime)
                {
                    var server = JaldaLinContext.Client.Servers.Current;
                    var item = new TraceItem(script.Description, TraceSeverity.Info) { TraceSessionId = traceSessionId };
                    item.ServerName = server?.ServerInfo.ServerName;
                    server?.WriteTrace(item);
                }
            }

            transaction.Commit();
        }
    }
}
