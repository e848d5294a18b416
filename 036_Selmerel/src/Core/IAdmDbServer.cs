/*
 * Server-side contract for querying a database through Guid handles: a caller opens a connection,
 * runs ExecuteReader to get a reader Guid, reads its metadata and pages rows with FetchNext, then
 * releases server objects through Dispose(Guid). Other members return schema as DataTable, report
 * and control per-entity caching, and return model and metadata for a named database.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Selmerel.Core;

public interface IAdmDbServer : IServer, INamed
{
    void Start();
    AdmServerConnection CreateConnection();
    void OpenConnection(string connectionString);
    void ChangeDatabase(string databaseName);
    void Dispose(Guid serverObject);
    Guid ExecuteReader(VirtualQuery query);
    AdmReaderMetadata GetReaderMetadata(Guid reader);
    AdmServerDataObject[] FetchNext(Guid reader, int count);
    IEnumerable<IDataObject> FetchNextObjects(Guid reader, int count);
    DataTable GetTables(string databaseName);
    DataTable GetColumns(string databaseName, string objectName);
    DataTable GetDataTypes();
    DataTable GetDatabases(UserInfo userInfo);
    DataTable GetForeignKeys(string databaseName, string parentObject);
    void PauseCaching(string databaseName, string entityName);
    void ResumeCaching(string databaseName, string entityName);
    void RepopulateCache(string databaseName, string entityName);
    VirtualDbInfo GetDatabaseInfo(string databaseName);
    void RebuildSchedules(string databaseName);
    IDataModelInfo GetDataModelInfo(string databaseName);
    /// <summary>
    /// clientCopyDateTime defaults to DateTime.MinValue when omitted.
    /// </summary>
    AdmDbMetadata GetDbMetadata(string databaseName, DateTime clientCopyDateTime = default);
    EntityCacheInfo GetCacheInfo(string databaseName, string entityName);
    EntityCacheInfoDetailed GetCacheInfoDetailed(string databaseName, string entityName);
    EntityCacheInfo[] GetCacheInfos(string databaseName);
    /// <summary>
    /// Try pattern: returns false rather than a model when none is found.
    /// </summary>
    bool TryGetModel(string databaseName, out IDataModel model);
    bool IsCacheStale(DateTime timestamp);
    long StartDataValidation(string databaseName,object validationOptions);
}
