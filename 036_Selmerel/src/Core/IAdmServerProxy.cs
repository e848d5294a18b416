/*
 * Synchronous client-side contract that authenticates with LoginUser, LoginActiveDirectoryUser or
 * SetToken, then follows a handle flow of opening a connection, executing a reader by Guid,
 * fetching rows in batches and disposing server objects by Guid. The proxy is IDisposable too, so
 * it should itself be disposed after use.
 */
using System;
using System.Data;
using Selmerel.Core;

namespace Selmerel.Core;

public interface IAdmServerProxy : ITransferProxyBase, IDisposable
{
    void SetToken(string token);
    AuthModel LoginUser(LoginModel info);
    AdmServerConnection CreateConnection();
    void OpenConnection(string connectionString);
    void ChangeDatabase(string databaseName);
    void Dispose(Guid serverObject);
    Guid ExecuteReader(VirtualQuery query);
    AdmReaderMetadata GetReaderMetadata(Guid reader);
    AdmServerDataObject[] FetchNext(Guid reader, int count);
    DataTable GetTables(string databaseName);
    DataTable GetColumns(string databaseName, string entityName);
    DataTable GetDataTypes();
    DataTable GetDatabases(UserInfo user);
    /// <summary>
    /// Unlike the server's GetForeignKeys, this takes both parent and child entity names.
    /// </summary>
    DataTable GetForeignKeys(string databaseName, string parentEntity, string childEntity);
    VirtualDbInfo GetDatabaseInfo(string databaseName);
    AdmDbMetadata GetDbMetadata(string databaseName, DateTime existingDate = default);
    AuthModel LoginActiveDirectoryUser(LoginModel info);
    long StartDataValidation(string databaseName, object validationOptions);
    void RepopulateCache(string databaseName, string entityName);
    EntityCacheInfo GetCacheInfo(string databaseName, string entityName);
    EntityCacheInfoDetailed GetCacheInfoDetailed(string databaseName, string entityName);
    EntityCacheInfo[] GetCacheInfos(string databaseName);
}
