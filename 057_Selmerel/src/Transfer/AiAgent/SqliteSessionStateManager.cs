/*
 * Stores AI agent session state as XML in a local SQLite file, keyed by the agent job id. The
 * constructor builds the SQLite connection info and, if the file is missing, creates the database
 * and its tables. Hibernate writes a row with status Hibernated. ActivateSession reads that row
 * back, refuses terminal states and moves a hibernated state to Starting before returning it,
 * while DoesSessionExistInInactiveState only checks the stored status. Each call opens its own
 * connection.
 */
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using System;
using System.Xml.Serialization;
namespace Selmerel.Transfer.AiAgent;
internal class SqliteSessionStateManager : ISessionStateManager
{
    private readonly string _dbPath;
    /// <summary>
    /// Built from _dbPath, which serves as both the SQLite file path and the database name.
    /// </summary>
    private readonly DatabaseInfo _dbInfo;

    public SqliteSessionStateManager(string dbPath)
    {
        _dbPath = dbPath;
        _dbInfo = CreateSqliteDatabaseInfo(dbPath);
        // Tables are created only together with a new file; an existing file is used as it is.
        EnsureSqliteDatabaseExists();
    }

    public AiSessionState ActivateSession(long sessionId)
    {
        try
        {
            using var connection = _dbInfo.CreateAndOpenConnection(HostConnectionUsage.LocalDatabase);
            // The sessionId argument is matched against the AiAgentJobId key column.
            var sql = "SELECT SessionState FROM AiHibernatedSessions WHERE AiAgentJobId = @sessionId";

            using var command = _dbInfo.GetProvider().CreateCommand(sql, connection);
            command.Parameters.Add(_dbInfo.GetProvider().CreateParameter("@sessionId", CoreDbType.Int64));
            _dbInfo.GetProvider().SetParameterValue(command, "@sessionId", sessionId);

            var result = _dbInfo.GetProvider().ExecuteScalar(command);
            // No row, or a NULL state column, means there is nothing to activate.
            if (result == null || result == DBNull.Value)
                return null;

            var xmlData = result.ToString();
            // Unreadable XML gives null here, and that null falls through to the return below.
            var sessionState = DeserializeSessionState(xmlData);

            // Completed, deleted, disabled, user-aborted and expired jobs are not reactivated, and
            // their rows are left untouched.
            if (sessionState != null && IsJobInTerminalState(sessionState.Status))
            {
                return null;
            }

            // Only a Hibernated state is moved to Starting and written back through the UPDATE
            // path, so a second activation finds Starting and returns it without another write.
            // Other non-terminal states are returned as stored.
            if (sessionState is not null && sessionState.Status == JobStatus.Hibernated)
            {
                sessionState.Status = JobStatus.Starting;
                SaveSessionState(sessionState, false);
            }

            return sessionState;
        }
        catch (Exception ex)
        {
            // Any failure, including one from the save, is rethrown with the session id in the
            // message and the original exception as InnerException.
            throw new Exception($"Failed to activate session {sessionId}: {ex.Message}", ex);
        }
    }

    public void Hibernate(AiSessionState sessionState)
    {
        // A null state is ignored and nothing is written.
        if (sessionState == null) return;

        try
        {
            // The status changes on the caller's object before the save, so that object reads
            // Hibernated even if the write then fails.
            sessionState.Status = JobStatus.Hibernated;
            SaveSessionState(sessionState, true);
        }
        catch (Exception ex)
        {
            throw new Exception($"Failed to hibernate session {sessionState.AiAgentJobId}: {ex.Message}", ex);
        }
    }

    public bool DoesSessionExistInInactiveState(long sessionId)
    {
        try
        {
            using var connection = _dbInfo.CreateAndOpenConnection(HostConnectionUsage.LocalDatabase);
            var sql = "SELECT SessionState FROM AiHibernatedSessions WHERE AiAgentJobId = @sessionId";

            using var command = _dbInfo.GetProvider().CreateCommand(sql, connection);
            command.Parameters.Add(_dbInfo.GetProvider().CreateParameter("@sessionId", CoreDbType.Int64));
            _dbInfo.GetProvider().SetParameterValue(command, "@sessionId", sessionId);

            var result = _dbInfo.GetProvider().ExecuteScalar(command);
            if (result == null || result == DBNull.Value)
                return false;
            var xmlData = result.ToString();
            var sessionState = DeserializeSessionState(xmlData);
            // True only when the stored status is Hibernated; a missing row, unreadable XML or any
            // database error gives false.
            return sessionState?.Status == JobStatus.Hibernated;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Lists the five statuses that ActivateSession treats as final.
    /// </summary>
    private bool IsJobInTerminalState(JobStatus status)
    {
        return status switch
        {
            JobStatus.Completed or JobStatus.Deleted or JobStatus.Disabled or
            JobStatus.AbortedByUser or JobStatus.JobExpired => true,
            _ => false
        };
    }



    private void SaveSessionState(AiSessionState sessionState, bool isHibernating)
    {
        try
        {
            using var connection = _dbInfo.CreateAndOpenConnection(HostConnectionUsage.System);
            var xmlData = SerializeSessionState(sessionState);

            // Hibernation inserts or replaces the whole row. Activation only updates the activity
            // time and XML of an existing row, and changes nothing when no row has that
            // AiAgentJobId.
            if (isHibernating)
            {
                var insertSql = @"
                    INSERT OR REPLACE INTO AiHibernatedSessions 
                    (AiAgentJobId, SessionId, ClientId, JobId, LastActivityTime, HibernatedTime, SessionState)
                    VALUES (@aiAgentJobId, @sessionId, @clientId, @jobId, @lastActivityTime, @hibernatedTime, @sessionState)";

                using var insertCommand = _dbInfo.GetProvider().CreateCommand(insertSql, connection);
                insertCommand.Parameters.Add(_dbInfo.GetProvider().CreateParameter("@aiAgentJobId", CoreDbType.Int64));
                insertCommand.Parameters.Add(_dbInfo.GetProvider().CreateParameter("@sessionId", CoreDbType.NVarChar));
                insertCommand.Parameters.Add(_dbInfo.GetProvider().CreateParameter("@clientId", CoreDbType.NVarChar));
                insertCommand.Parameters.Add(_dbInfo.GetProvider().CreateParameter("@jobId", CoreDbType.Int64));
                insertCommand.Parameters.Add(_dbInfo.GetProvider().CreateParameter("@lastActivityTime", CoreDbType.NVarChar));
                insertCommand.Parameters.Add(_dbInfo.GetProvider().CreateParameter("@hibernatedTime", CoreDbType.NVarChar));
                insertCommand.Parameters.Add(_dbInfo.GetProvider().CreateParameter("@sessionState", CoreDbType.NVarChar));

                _dbInfo.GetProvider().SetParameterValue(insertCommand, "@aiAgentJobId", sessionState.AiAgentJobId);
                _dbInfo.GetProvider().SetParameterValue(insertCommand, "@sessionId", sessionState.SessionId.ToString());
                _dbInfo.GetProvider().SetParameterValue(insertCommand, "@clientId", sessionState.ClientId.ToString());
                _dbInfo.GetProvider().SetParameterValue(insertCommand, "@jobId", sessionState.JobId);
                // Times are stored as fixed-width text, which sorts in time order for the
                // HibernatedTime index. LastActivityTime is formatted as given, while
                // HibernatedTime uses the current UTC time.
                _dbInfo.GetProvider().SetParameterValue(insertCommand, "@lastActivityTime", sessionState.LastActivityTime.ToString("yyyy-MM-dd HH:mm:ss"));
                _dbInfo.GetProvider().SetParameterValue(insertCommand, "@hibernatedTime", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
                _dbInfo.GetProvider().SetParameterValue(insertCommand, "@sessionState", xmlData);

                _dbInfo.GetProvider().ExecuteNonQuery(insertCommand);
            }
            else
            {
                var updateSql = @"
                    UPDATE AiHibernatedSessions 
                    SET LastActivityTime = @lastActivityTime, SessionState = @sessionState
                    WHERE AiAgentJobId = @aiAgentJobId";

                using var updateCommand = _dbInfo.GetProvider().CreateCommand(updateSql, connection);
                updateCommand.Parameters.Add(_dbInfo.GetProvider().CreateParameter("@lastActivityTime", CoreDbType.NVarChar));
                updateCommand.Parameters.Add(_dbInfo.GetProvider().CreateParameter("@sessionState", CoreDbType.NVarChar));
                updateCommand.Parameters.Add(_dbInfo.GetProvider().CreateParameter("@aiAgentJobId", CoreDbType.Int64));

                _dbInfo.GetProvider().SetParameterValue(updateCommand, "@lastActivityTime", sessionState.LastActivityTime.ToString("yyyy-MM-dd HH:mm:ss"));
                _dbInfo.GetProvider().SetParameterValue(updateCommand, "@sessionState", xmlData);
                _dbInfo.GetProvider().SetParameterValue(updateCommand, "@aiAgentJobId", sessionState.AiAgentJobId);

                _dbInfo.GetProvider().ExecuteNonQuery(updateCommand);
            }
        }
        catch (Exception ex)
        {
            // The cause is kept as InnerException.
            throw new Exception($"Failed to save session state: {ex.Message}", ex);
        }
    }

    private DatabaseInfo CreateSqliteDatabaseInfo(string dbPath)
    {
        // FilePath and Database both hold the file path. The SQLite driver supplies the provider
        // that every command in this class is built with.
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

    private void EnsureSqliteDatabaseExists()
    {
        if (!FilePath.FileExists(_dbPath))
        {
            // The cast succeeds because CreateSqliteDatabaseInfo installed a SQLite provider,
            // which is then used to create the file.
            var provider = (SqliteDbProvider)_dbInfo.GetProvider();
            provider.CreateDatabase(_dbPath, _dbInfo);
            CreateSqliteTables();
        }
    }



    private void CreateSqliteTables()
    {
        // The session info table is created alongside the hibernation table. The hibernation table
        // is keyed by AiAgentJobId, so INSERT OR REPLACE keeps one row per agent job.
        var createSessionInfoSql = @"CREATE TABLE IF NOT EXISTS AiSessionInfo (
                Id TEXT PRIMARY KEY,
                User TEXT,
                AgentName TEXT,
                ClientId TEXT,
                Status TEXT,
                LastAgentName TEXT,
                AiAgentJobId INTEGER,
                TraceSessionId INTEGER NOT NULL,
                SessionType TEXT NOT NULL,
                AdditionalData TEXT,
                AgentType TEXT NOT NULL
            )";

        var createHibernatedTableSql = @"CREATE TABLE IF NOT EXISTS AiHibernatedSessions (
                AiAgentJobId INTEGER PRIMARY KEY,
                SessionId TEXT NOT NULL,
                ClientId TEXT NOT NULL,
                JobId INTEGER NOT NULL,
                LastActivityTime TEXT,
                HibernatedTime TEXT DEFAULT CURRENT_TIMESTAMP,
                SessionState TEXT
            )";

        // Indexes for lookups by session id and by hibernation time.
        var createIndexSql1 = @"CREATE INDEX IF NOT EXISTS IX_AiHibernatedSessions_SessionId 
               ON AiHibernatedSessions (SessionId)";

        var createIndexSql2 = @"CREATE INDEX IF NOT EXISTS IX_AiHibernatedSessions_HibernatedTime 
               ON AiHibernatedSessions (HibernatedTime)";

        var sqlStatements = new[] { createSessionInfoSql, createHibernatedTableSql, createIndexSql1, createIndexSql2 };

        using var connection = _dbInfo.CreateAndOpenConnection(HostConnectionUsage.Database);
        // All four statements run in one transaction, so a failure rolls back every table and
        // index and then rethrows.
        using var transaction = connection.BeginTransaction();

        try
        {
            foreach (var sql in sqlStatements)
            {
                using var command = _dbInfo.GetProvider().CreateCommand(sql, connection);
                command.Transaction = transaction;
                _dbInfo.GetProvider().ExecuteNonQuery(command);
            }

            transaction.Commit();

        }
        catch
        {
            transaction.Rollback();
            throw;
        }
    }

    // Helper methods for serialization
    private AiSessionState DeserializeSessionState(string xml)
    {
        try
        {
            // Any deserialization error becomes null, which callers treat like a missing or
            // inactive session.
            return (AiSessionState)XmlConverter.XmlToClassObject(xml, typeof(AiSessionState));
        }
        catch
        {
            return null;
        }
    }

    private string SerializeSessionState(AiSessionState sessionState)
    {

        return XmlConverter.ClassObjectToXml(sessionState);
    }

}
