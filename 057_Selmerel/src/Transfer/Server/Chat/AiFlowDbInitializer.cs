using System;
using System.Data;
using System.IO;
using Selmerel.Core;
using Selmerel.Database;

namespace Selmerel.Transfer.Server.Chat;

/// <summary>
/// Initializes the AI flow SQLite database using the CreateChatSchemaSqlite.sql script.
/// </summary>
internal static class AiFlowDbInitializer
{
    private static readonly object _lock = new();
    private static bool _initialized = false;

    /// <summary>
    /// Ensures the SQLite database is created with the correct schema.
    /// Idempotent: safe to call multiple times, will not recreate existing schemas.
    /// </summary>
    /// <param name="dbInfo">Database connection information for the SQLite database.</param>
    /// <exception cref="ArgumentNullException">Thrown when dbInfo is null.</exception>
    /// <exception cref="InvalidOperationException">Thrown when database creation or schema execution fails.</exception>
    public static void EnsureCreated(DatabaseInfo dbInfo)
    {
        // Fast path without taking the lock; once set, the flag is never cleared, so a process
        // initializes at most once even if called with a different dbInfo.
        if (_initialized)
        {
            return;
        }

        lock (_lock)
        {
            // Re-checked under the lock so two callers that both passed the first check do not run
            // the schema script twice.
            if (_initialized)
            {
                return;
            }

            if (dbInfo == null)
                throw new ArgumentNullException(nameof(dbInfo));

            if (dbInfo.DataProvider != DataProviderType.Sqlite)
                throw new InvalidOperationException("AiFlowDbInitializer is designed for SQLite databases only");

            try
            {
                // SQLite: File-based database - create file if it doesn't exist, then apply schema
                string dbFilePath = dbInfo.FilePath;
                if (string.IsNullOrEmpty(dbFilePath))
                {
                    throw new InvalidOperationException("SQLite database file path is required");
                }

                // Checked before the connection is opened, because opening creates the file and
                // would make every database look existing.
                bool databaseExists = File.Exists(dbFilePath);

                // Ensure the directory exists
                string? directory = Path.GetDirectoryName(dbFilePath);
                // An empty directory means a bare file name, resolved against the current
                // directory, so nothing is created.
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // Create and open connection (SQLite will create the file if it doesn't exist)
                var sqliteProvider = dbInfo.GetProvider() as SqliteDbProvider;
                if (sqliteProvider == null)
                {
                    throw new InvalidOperationException("Failed to get SQLite provider");
                }

                using var connection = sqliteProvider.CreateAndOpenConnection(dbInfo);

                // Only create schema if database didn't exist before
                if (!databaseExists)
                {
                    // Execute SQLite schema initialization script
                    string schemaScript = GetAiFlowSchemaScript();

                    using var command = connection.CreateCommand();
                    command.CommandText = schemaScript;
                    command.ExecuteNonQuery();
                }
                else
                {
                    // Apply upgrade script for existing databases
                    UpgradeSchemaIfNeeded(connection);
                }

                // Seed default AI prompts if they don't exist
                SeedDefaultPrompts(connection);

                // Set only after every step succeeded, so a failure leaves the flag false and the
                // next call retries.
                _initialized = true;
            }
            catch (Exception ex)
            {
                // Every failure, including the provider and path checks above, surfaces as
                // InvalidOperationException with the original as inner exception.
                throw new InvalidOperationException($"Failed to initialize AI flow database: {ex.Message}", ex);
            }
        }
    }

    /// <summary>
    /// Runs the whole multi-statement script as one command; every statement uses IF NOT EXISTS, so
    /// repeated runs leave existing tables untouched.
    /// </summary>
    private static void UpgradeSchemaIfNeeded(IDbConnection connection)
    {
        // Run migration script that checks if tables exist before creating them
        // This is safe to run on any database - it only creates missing tables
        using var command = connection.CreateCommand();
        command.CommandText = GetUpgradeScript();
        command.ExecuteNonQuery();
    }

    private static void SeedDefaultPrompts(IDbConnection connection)
    {
        // Get all prompts from AIPromptInfo.resx
        var resourceSet = Core.AIPromptInfo.GetAIPromptInfoResourceSet();

        // Entries whose value is not a string or whose key is blank are skipped rather than
        // failing the seed.
        foreach (System.Collections.DictionaryEntry entry in resourceSet)
        {
            string? promptXml = entry.Value as string;
            if (promptXml == null)
                continue;

            string? promptName = entry.Key?.ToString();
            if (string.IsNullOrWhiteSpace(promptName))
                continue;

            // Encrypt the prompt XML to match the format expected by AIPromptInfo
            string encryptedPromptXml = Core.AIPromptInfo.EncryptPrompt(promptXml);

            // Insert prompt if no row with the same name exists yet
            // Explicitly set IsActive=1 in case the column has a NULL default
            using var command = connection.CreateCommand();
            // IsActive is written as 1 explicitly since the upgrade table declares the column with
            // no default.
            command.CommandText = "INSERT OR IGNORE INTO \"AIPromptInfo\" (\"PromptName\", \"PromptXmlInfo\", \"IsActive\") SELECT @name, @xml, 1 WHERE NOT EXISTS (SELECT 1 FROM \"AIPromptInfo\" WHERE \"PromptName\" = @name)";

            var nameParam = command.CreateParameter();
            nameParam.ParameterName = "@name";
            nameParam.Value = promptName;
            command.Parameters.Add(nameParam);

            var xmlParam = command.CreateParameter();
            xmlParam.ParameterName = "@xml";
            xmlParam.Value = encryptedPromptXml;
            command.Parameters.Add(xmlParam);

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Only the prompt and cache tables; a database created without the chat tables is not repaired
    /// here.
    /// </summary>
    private static string GetUpgradeScript()
    {
        // Migration script: creates AIPromptInfo and AiCache tables if they don't exist
        // Uses CREATE TABLE IF NOT EXISTS for idempotency - safe to run on any database
        return """
            CREATE TABLE IF NOT EXISTS "AIPromptInfo" (
                "Id" INTEGER PRIMARY KEY AUTOINCREMENT,
                "Name" TEXT,
                "CreateDtTm" TEXT,
                "CreatedBy" TEXT,
                "UpdateDtTm" TEXT,
                "UpdatedBy" TEXT,
                "Status" TEXT,
                "ErrorInfo" TEXT,
                "IsActive" INTEGER,
                "PromptName" TEXT NOT NULL,
                "PromptXmlInfo" TEXT NOT NULL
            );

            CREATE TABLE IF NOT EXISTS "AiCache" (
                "CacheId" INTEGER PRIMARY KEY AUTOINCREMENT,
                "ParameterizedPrompt" TEXT NOT NULL,
                "HashedData" TEXT NOT NULL,
                "Result" TEXT NOT NULL
            );
            """;
    }

    /// <summary>
    /// The resource name must match the embedded file's namespace path exactly, or the stream is
    /// null and initialization fails.
    /// </summary>
    private static string GetAiFlowSchemaScript()
    {
        try
        {
            // Load embedded SQL resource from the Selmerel assembly
            var assembly = System.Reflection.Assembly.Load("Selmerel");
            string resourceName = "Selmerel.DataContracts.Resources.CreateChatSchemaSqlite.sql";

            using var stream = assembly.GetManifestResourceStream(resourceName);
            if (stream == null)
            {
                throw new InvalidOperationException(
                    $"Could not find SQL resource: {resourceName}");
            }

            using var reader = new StreamReader(stream);
            var sql = new System.Text.StringBuilder();
            string? line;
            // Reading line by line rewrites every line ending as the platform newline; the SQL
            // content is otherwise unchanged.
            while ((line = reader.ReadLine()) != null)
            {
                sql.AppendLine(line);
            }

            return sql.ToString();
        }
        catch (Exception ex)
        {
            // Load errors are wrapped here and wrapped again by EnsureCreated, so the root cause
            // is two inner exceptions deep.
            throw new InvalidOperationException(
                $"Failed to load AI flow schema script: {ex.Message}", ex);
        }
    }

    /// <summary>
    /// Validates that the database schema contains expected tables.
    /// Can be used to verify schema integrity after creation.
    /// </summary>
    /// <param name="dbInfo">Database connection information.</param>
    /// <returns>True if required tables exist; false otherwise.</returns>
    public static bool ValidateSchema(DatabaseInfo dbInfo)
    {
        try
        {
            if (dbInfo == null || dbInfo.DataProvider != DataProviderType.Sqlite)
                return false;

            var sqliteProvider = dbInfo.GetProvider() as SqliteDbProvider;
            if (sqliteProvider == null)
                return false;

            using var connection = sqliteProvider.CreateAndOpenConnection(dbInfo);

            // Check for presence of key tables per CreateChatSchemaSqlite.sql
            string[] requiredTables = ["Chats", "ChatMessages", "LlmInteraction", "MemoryEntries", "ActionTemplates"];

            foreach (var tableName in requiredTables)
            {
                using var command = connection.CreateCommand();
                // Table names come from the fixed array above, so the interpolated literal stays
                // constant.
                command.CommandText = $"SELECT name FROM sqlite_master WHERE type='table' AND name='{tableName}';";
                var result = command.ExecuteScalar();
                if (result == null)
                {
                    return false;
                }
            }

            return true;
        }
        catch
        {
            return false;
        }
    }
}
