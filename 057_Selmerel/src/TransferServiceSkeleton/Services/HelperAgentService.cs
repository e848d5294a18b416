/*
 * Stores AI helper agent templates in a SQLite file named HelperAgents.sqlite inside the server
 * directory, and serves that file for download. Add and delete do their database work inside a
 * transaction while holding a static lock, so all instances in the process take turns on the file.
 * Add creates the database on first use, while delete reports not-found if the file is absent.
 * Failures inside a transaction are rolled back and rethrown with context, then turned into
 * GeneralServerError responses. Bad input yields BadRequest or ResourceNotFound.
 */
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Newtonsoft.Json;
using static Selmerel.Core.FilePath;
using TempFileManager = Selmerel.Core.TempFileManager;

namespace Selmerel.TransferServiceSkeleton.Services;

/// <summary>
/// Service class for managing AI helper agents
/// </summary>
public class HelperAgentService
{
    private const string HelperAgentDbFile = "HelperAgents.sqlite";
    /// <summary>
    /// Static, so all instances share it regardless of serverDir. EnsureHelperAgentDbExists takes
    /// it before AddHelperAgent does, and the two holds are not nested.
    /// </summary>
    private static readonly object _dbLock = new object();
    private readonly string _serverDir;

    public HelperAgentService(string serverDir)
    {
        _serverDir = serverDir;
    }

    /// <summary>
    /// Adds a new helper agent template by deserializing JSON and saving it to the database
    /// </summary>
    public Response<bool> AddHelperAgent(string templateJson)
    {
        try
        {
            // Malformed JSON throws and reaches the outer catch as GeneralServerError, while the
            // JSON literal null deserializes to null and gets BadRequest.
            var template = JsonConvert.DeserializeObject<AiTemplate>(templateJson);
            if (template == null)
            {
                return new Response<bool>
                {
                    ErrorInfo = new ErrorInfo("Invalid template data"),
                    HttpCode = HttpResponseCode.BadRequest
                };
            }

            // Called before the lock below; it takes the lock itself only when the file is
            // missing.
            EnsureHelperAgentDbExists();

            var dbInfo = GetDatabaseInfo();
            var persister = new HelperAgentPersister(dbInfo);

            lock (_dbLock)
            {
                using var connection = dbInfo.CreateAndOpenConnection();
                using var trans = connection.BeginTransaction();

                try
                {
                    var agent = new HelperAgent(template.Name, string.Empty, template);
                    persister.Upsert(agent, connection, trans);
                    trans.Commit();
                    return new Response<bool> { Result = true };
                }
                catch (Exception ex)
                {
                    // After rollback, the wrapped exception leaves the using scope, which disposes
                    // the transaction and connection. The outer catch then turns it into
                    // GeneralServerError.
                    trans.Rollback();
                    throw new Exception($"Failed to save helper agent: {ex.Message}", ex);
                }
            }
        }
        catch (Exception ex)
        {
            return new Response<bool>
            {
                ErrorInfo = new ErrorInfo(ex),
                HttpCode = HttpResponseCode.GeneralServerError
            };
        }
    }

    /// <summary>
    /// Downloads the HelperAgents.sqlite database file
    /// </summary>
    /// <returns>Tuple containing file bytes, content type, and file name, or null if file doesn't exist</returns>
    public (byte[] bytes, string contentType, string fileName)? DownloadHelperAgentDb()
    {
        try
        {
            var sourcePath = GetHelperAgentDbPath();
            // A missing file gives null without taking the lock.
            if (!FileExists(sourcePath))
                return null;

            lock (_dbLock)
            {
                // Copying under the lock keeps the copy from interleaving with adds or deletes in
                // this process, and the Guid keeps each temp name unique.
                var tempCopyPath = Combine(TempFileManager.GetTempPath(), $"HelperAgents_{Guid.NewGuid()}.sqlite");
                Copy(sourcePath, tempCopyPath, overwrite: true);

                try
                {
                    var bytes = ReadAllBytes(tempCopyPath);
                    return (bytes, "application/x-sqlite3", HelperAgentDbFile);
                }
                finally
                {
                    // Cleanup errors are swallowed, so a leftover temp file cannot turn an already
                    // read result into null.
                    try { DeleteFile(tempCopyPath); } catch { }
                }
            }
        }
        catch
        {
            // Copy or read failures also yield null, the same as a missing file.
            return null;
        }
    }

    /// <summary>
    /// Gets the path to the helper agent database file
    /// </summary>
    private string GetHelperAgentDbPath()
    {
        return Combine(_serverDir, HelperAgentDbFile);
    }

    /// <summary>
    /// Ensures the helper agent database exists, creating it if necessary
    /// </summary>
    private void EnsureHelperAgentDbExists()
    {
        var dbPath = GetHelperAgentDbPath();

        // Double-checked: the first test skips the lock when the file exists, and the second stops
        // two threads that both saw it missing from creating it twice.
        if (FileExists(dbPath))
            return;

        lock (_dbLock)
        {
            if (FileExists(dbPath))
                return;

            var dbInfo = GetDatabaseInfo();

            // The cast holds only while GetDatabaseInfo uses the Sqlite provider.
            var provider = (SqliteDbProvider)dbInfo.GetProvider();
            provider.CreateDatabase(dbPath, dbInfo, true);
        }
    }

    /// <summary>
    /// Gets the database info for the helper agent database
    /// </summary>
    private DatabaseInfo GetDatabaseInfo()
    {
        // A fresh DatabaseInfo is built on every call, so nothing about the connection is cached
        // between operations.
        return new DatabaseInfo
        {
            FilePath = GetHelperAgentDbPath(),
            DataProvider = DataProviderType.Sqlite
        };
    }

    /// <summary>
    /// Deletes a helper agent by name from the database
    /// </summary>
    public Response<bool> DeleteHelperAgent(string agentName)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(agentName))
            {
                return new Response<bool>
                {
                    ErrorInfo = new ErrorInfo("Agent name cannot be empty"),
                    HttpCode = HttpResponseCode.BadRequest
                };
            }

            var dbInfo = GetDatabaseInfo();

            // Unlike AddHelperAgent, deletion never creates the database; a missing file gives
            // ResourceNotFound.
            if (!FileExists(dbInfo.FilePath))
            {
                return new Response<bool>
                {
                    ErrorInfo = new ErrorInfo("Helper agent database not found"),
                    HttpCode = HttpResponseCode.ResourceNotFound
                };
            }

            var persister = new HelperAgentPersister(dbInfo);

            lock (_dbLock)
            {
                using var connection = dbInfo.CreateAndOpenConnection();
                using var trans = connection.BeginTransaction();

                try
                {
                    var agent = persister.LoadWithNameValue("Name", agentName, connection, trans);
                    // Returning here disposes the transaction without a Commit; nothing has been
                    // changed at this point.
                    if (agent == null)
                    {
                        return new Response<bool>
                        {
                            ErrorInfo = new ErrorInfo($"Helper agent '{agentName}' not found"),
                            HttpCode = HttpResponseCode.ResourceNotFound
                        };
                    }

                    persister.Delete(agent, connection, trans);
                    trans.Commit();
                    return new Response<bool> { Result = true };
                }
                catch (Exception ex)
                {
                    trans.Rollback();
                    throw new Exception($"Failed to delete helper agent: {ex.Message}", ex);
                }
            }
        }
        catch (Exception ex)
        {
            return new Response<bool>
            {
                ErrorInfo = new ErrorInfo(ex),
                HttpCode = HttpResponseCode.GeneralServerError
            };
        }
    }
}
