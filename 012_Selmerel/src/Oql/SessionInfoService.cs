/*
 * Manages AiSessionInfo records through an AiSessionInfoPersister. Every method except Update
 * opens its own connection and disposes it when the method returns. Save acts as an upsert by
 * loading the Id first. Delete quietly does nothing for an unknown id, and lookups by user go
 * through an AiSessionInfoFilter.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using System;
using System.Collections.Generic;

namespace Selmerel.Oql;

public interface IAiSessionInfoService
{
    AiSessionInfo GetSessionInfo(Guid sessionId);
    void Save(AiSessionInfo aiSessionInfo);
    void Update(AiSessionInfo aiSessionInfo);
    void Delete(Guid sessionId);
    IEnumerable<AiSessionInfo> GetAllSessions();
    IEnumerable<AiSessionInfo> GetSessionsByUser(string userId);
}
public class SessionInfoService : IAiSessionInfoService
{
    /// <summary>
    /// The persister also supplies the DbInfo that each method opens its connection from.
    /// </summary>
    private readonly AiSessionInfoPersister _persister;

    public SessionInfoService(DatabaseInfo databaseInfo)
    {
        _persister = new AiSessionInfoPersister(databaseInfo);
    }
    public SessionInfoService(AiSessionInfoPersister persister)
    {
        _persister = persister;
    }
    public AiSessionInfo GetSessionInfo(Guid sessionId)
    {
        using var connection = _persister.DbInfo.CreateAndOpenConnection();
        return _persister.Load(sessionId, connection);
    }
    public void Save(AiSessionInfo aiSessionInfo)
    {
        using var connection = _persister.DbInfo.CreateAndOpenConnection();
        // Whether this Id already has a row decides between update and insert.
        var existing = _persister.Load(aiSessionInfo.Id, connection);


        if (existing is not null)
        {
            _persister.Update(aiSessionInfo, connection);
        }
        else
        {
            _persister.Save(aiSessionInfo, connection);
        }
    }
    public void Update(AiSessionInfo aiSessionInfo)
    {
        // Unlike the other methods, this passes no connection and leaves connection handling to
        // UpdateSessionInfo.
        _persister.UpdateSessionInfo(aiSessionInfo);
    }
    public void Delete(Guid sessionId)
    {
        using var connection = _persister.DbInfo.CreateAndOpenConnection();
        var sessionInfo = _persister.Load(sessionId, connection);
        if (sessionInfo is not null)
        {
            _persister.Delete(sessionInfo, connection);
        }
    }
    public IEnumerable<AiSessionInfo> GetAllSessions()
    {
        using var connection = _persister.DbInfo.CreateAndOpenConnection();
        return _persister.FetchAll(connection);
    }
    public IEnumerable<AiSessionInfo> GetSessionsByUser(string userId)
    {
        using var connection = _persister.DbInfo.CreateAndOpenConnection();
        // Only User is set on the filter, so sessions are matched by user alone.
        var filter = new AiSessionInfoFilter { User = userId };
        return _persister.Query(filter, connection);
    }
}
