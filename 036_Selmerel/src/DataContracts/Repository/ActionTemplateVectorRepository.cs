/*
 * Creates and upgrades a PostgreSQL schema holding action template tables, and reads template
 * metadata from it. EnsureSchemaExists checks for the vector and uuid-ossp extensions and tries to
 * create them when either is missing. It then runs an embedded creation script with the schema
 * placeholder replaced by the configured schema. UpgradeSchemaAsync does the same with an upgrade
 * script, and GetActionTemplateInfoAsync reads one template by name and category. Scripts come
 * from manifest resources of the assembly loaded by the name "Selmerel", and each public call
 * opens and disposes its own connection.
 */
using Selmerel.Core;
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace Selmerel.DataContracts.Repository
{
    public class ActionTemplateVectorRepository : IVectorDbSchemaRepository
    {
        private readonly DatabaseInfo _dbInfo;

        /// <summary>
        /// Every occurrence of this token in a script is replaced as plain text with the schema
        /// name.
        /// </summary>
        public const string TenantSchemaPlaceholder = "<repo_db_schema>";

        public ActionTemplateVectorRepository(DatabaseInfo dbInfo)
        {
            _dbInfo = dbInfo ?? throw new ArgumentNullException(nameof(dbInfo));
        }

        /// <summary>
        /// The provider check runs before any connection is opened.
        /// </summary>
        public void EnsureSchemaExists()
        {
            // Only PostgreSQL is supported for Action Templates vector storage
            if (_dbInfo.DataProvider != DataProviderType.PostgreSql)
            {
                throw new NotSupportedException("Only PostgreSQL is supported for vector database operations.");
            }

            using var conn = _dbInfo.CreateAndOpenConnection();
            using var cmd = conn.CreateCommand();

            // 1) Verify the vector (pgvector) and uuid-ossp extensions are installed on this database/server.
            cmd.CommandText = @"
    SELECT COUNT(*) = 2
    FROM   pg_extension
    WHERE  extname IN ('vector', 'uuid-ossp');";

            // True only when both extension rows exist; a count of 0 or 1 gives false and triggers
            // the create attempt.
            var extensionsAvailable = (bool)cmd.ExecuteScalar();

            // Try to create them if either one is missing.
            if (!extensionsAvailable)
            {
                try
                {
                    using var createCmd = conn.CreateCommand();
                    createCmd.CommandText = @"
  CREATE EXTENSION IF NOT EXISTS vector SCHEMA public;
  CREATE EXTENSION IF NOT EXISTS ""uuid-ossp"" SCHEMA public;";
                    createCmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // Any failure while creating the extensions is rethrown as a CPException that
                    // keeps the original exception as inner.
                    throw new CPException("Vector extension is missing or not installed on the target Postgres server.", ex);
                }
            }

            // 2) Create schema‑scoped template tables
            var sql = GetCreateTemplatesScript();
            // string.Replace with a null Schema removes the placeholder instead of substituting
            // anything.
            sql = sql.Replace(TenantSchemaPlaceholder, _dbInfo.Schema);
            cmd.CommandText = sql;
            // The whole script runs as a single command reusing the first command object on the
            // same connection.
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Reads the embedded CreateTemplateSchemaPostgreSql.sql script.
        /// </summary>
        private string GetCreateTemplatesScript()
        {
            // Reads the resource line by line with AppendLine, so line endings become
            // Environment.NewLine and the text always ends with one.
            var asm = Assembly.Load("Selmerel");
            using var stream = asm
                .GetManifestResourceStream("Selmerel.DataContracts.Resources.CreateTemplateSchemaPostgreSql.sql");

            if (stream == null)
                throw new InvalidOperationException(
                    "Could not find SQL resource: Selmerel.DataContracts.Resources.CreateTemplateSchemaPostgreSql.sql");

            using var reader = new StreamReader(stream);
            var sb = new StringBuilder();
            while (reader.ReadLine() is { } line)
                sb.AppendLine(line);

            return sb.ToString();
        }

        /// <summary>
        /// Gets information about an action template by name and category
        /// </summary>
        /// <param name="templateName">Name of the template</param>
        /// <param name="category">Category of the template</param>
        /// <returns>ActionTemplateInfo if found, null otherwise</returns>
        public async Task<ActionTemplateInfo?> GetActionTemplateInfoAsync(string templateName, string category)
        {
            // With no awaits, the method runs synchronously on the calling thread and returns an
            // already completed task.
            try
            {
                using var connection = _dbInfo.CreateAndOpenConnection();

                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }

                // Doubling embedded double quotes keeps the schema name inside one quoted
                // identifier; a null schema interpolates as an empty identifier.
                var schema = _dbInfo.Schema?.Replace("\"", "\"\"");

                var query = $@"SELECT ""TemplateName"", ""ShortDescription"", ""LongDescription"", 
                                   ""ParametersJson"", ""Instructions"", ""TemplateCategory"", ""TemplateType"",
                                   ""CreateDtTm"", ""UpdateDtTm""
                           FROM ""{schema}"".""ActionTemplates"" 
                           WHERE ""TemplateName"" = @name AND ""TemplateCategory"" = @category";

                // Name and category are bound as parameters rather than spliced into the SQL text.
                var command = _dbInfo.GetProvider().CreateCommand(query, connection);
                command.CommandTimeout = _dbInfo.CommandTimeOut;

                var nameParam = _dbInfo.GetProvider().CreateParameter("@name", templateName);
                var categoryParam = _dbInfo.GetProvider().CreateParameter("@category", category);

                command.Parameters.Add(nameParam);
                command.Parameters.Add(categoryParam);

                using var reader = command.ExecuteReader();

                // Only the first matching row is read; a null column becomes null text, and a NULL
                // timestamp becomes DateTime.MinValue.
                if (reader.Read())
                {
                    return new ActionTemplateInfo
                    {
                        Name = reader["TemplateName"]?.ToString() ?? string.Empty,
                        ShortDescription = reader["ShortDescription"]?.ToString(),
                        LongDescription = reader["LongDescription"]?.ToString(),
                        Category = reader["TemplateCategory"]?.ToString(),
                        TemplateType = reader["TemplateType"]?.ToString(),
                        CreateDateTime = reader["CreateDtTm"] != DBNull.Value ? Convert.ToDateTime(reader["CreateDtTm"]) : DateTime.MinValue,
                        UpdateDateTime = reader["UpdateDtTm"] != DBNull.Value ? Convert.ToDateTime(reader["UpdateDtTm"]) : DateTime.MinValue
                    };
                }
                
                return null;
            }
            catch (Exception ex)
            {
                // Any failure, including one from the null or empty case, is wrapped in a plain
                // Exception whose message repeats the inner message.
                throw new Exception($"Error retrieving template info: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Runs synchronously after the PostgreSQL check and returns a completed task.
        /// </summary>
        public Task UpgradeSchemaAsync()
        {
            // Only PostgreSQL is supported for Action Templates vector storage
            if (_dbInfo.DataProvider != DataProviderType.PostgreSql)
            {
                throw new NotSupportedException("Only PostgreSQL is supported for vector database operations.");
            }

            using var connection = _dbInfo.CreateAndOpenConnection();
            
            var upgradeScript = GetUpgradeTemplatesScript();
            // Same placeholder substitution as the creation script.
            upgradeScript = upgradeScript.Replace(TenantSchemaPlaceholder, _dbInfo.Schema);
            var cmd = connection.CreateCommand();
            cmd.CommandText = upgradeScript;
            cmd.ExecuteNonQuery();
            
            return Task.CompletedTask;
        }

        /// <summary>
        /// Gets the upgrade script for templates schema.
        /// </summary>
        private string GetUpgradeTemplatesScript()
        {
            return GetSqlScript("Selmerel.DataContracts.Resources.UpgradeTemplateSchemaPostgreSql.sql");
        }

        /// <summary>
        /// Loads a SQL script from embedded resources.
        /// </summary>
        private string GetSqlScript(string resourceName)
        {
            // Throws InvalidOperationException when the named resource is not embedded in that
            // assembly.
            var asm = Assembly.Load("Selmerel");
            using var stream = asm.GetManifestResourceStream(resourceName);

            if (stream == null)
                throw new InvalidOperationException($"Could not find SQL resource: {resourceName}");

            using var reader = new StreamReader(stream);
            var sb = new StringBuilder();
            while (reader.ReadLine() is { } line)
                sb.AppendLine(line);

            return sb.ToString();
        }
    }
}
