/*
 * Asynchronous proxy contract where every connection-level call after CreateConnection passes the
 * connection's Guid explicitly; ExecuteReader takes raw query text and returns a reader Guid used
 * by GetReaderMetadata and FetchNext, and Dispose releases a server object by its Guid.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Core;

public interface IAdmServerProxyAsync : ITransferProxyBase, IDisposable
{
    Task<AuthModel> LoginUserAsync(LoginModel info);
    Task<AdmServerConnection> CreateConnection();
    Task OpenConnection(Guid connection, string connectionString);
    Task ChangeDatabase(Guid connection, string databaseName);
    Task Dispose(Guid serverObject);
    Task<Guid> ExecuteReader(Guid connection, string queryText);
    /// <summary>
    /// Returns Table metadata here, where the synchronous proxy returns AdmReaderMetadata.
    /// </summary>
    Task<Table> GetReaderMetadata(Guid reader);
    Task<AdmServerDataObject[]> FetchNext(Guid reader, int count);
    Task<DataTable> GetTables(Guid connection, string databaseName);
    Task<DataTable> GetColumns(Guid connection, string databaseName, string entityName);
    Task<DataTable> GetDataTypes(Guid connection);
    Task<DataTable> GetDatabases(Guid connection);
    Task<DataTable> GetForeignKeys(Guid connection, string parentEntity, string childEntity);
    Task PauseCaching(Guid connection, string databaseName, string entityName);
    Task ResumeCaching(Guid connection, string databaseName, string entityName);
    Task RepopulateCache(Guid connection, string databaseName, string entityName);
    Task<VirtualDbInfo> GetDatabaseInfo(Guid connection, string databaseName);
    Task CreateCacheTables(Guid connection, string databaseName, long traceSessionId);
    Task RebuildSchedules(Guid connection, string databaseName);
    Task<AdmDbMetadata> GetDbMetadata(Guid connection, string databaseName);
}
