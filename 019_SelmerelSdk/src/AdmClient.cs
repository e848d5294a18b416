/*
 * Wraps the server's administrative REST routes as typed calls: each method builds a relative URI
 * from a template and its arguments, sends it through the base class's Helpers, and returns the
 * decoded reply or nothing. Login routes go through a second helper bound to "api/account" that
 * reuses the base Client, while the other calls go to "api/adm". A token set with SetToken is held
 * by Helpers, so it applies to adm calls made after it. Table-shaped replies arrive as AObject and
 * are turned into a DataTable, and many calls also pass a dictionary of named values built by the
 * GetParameters overloads.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using Selmerel.Core;
#endregion

namespace Selmerel.Sdk
{
    public class AdmClient : RestClientSelmerelServerBase, IAdmServerProxy
    {
        #region Domain Data Methods
        /// <summary>
        /// Helper for the account routes, kept apart from Helpers because those routes live under a
        /// different base path.
        /// </summary>
        private readonly RestClientHelpers AccountHelpers;
        public AdmClient(string serverUri,
           int timeout = 100,
           bool compressed = false
           ) : base(
            serverUri,
            "api/adm",
            timeout,
            compressed
            )
        {
            // Client is set by the base constructor, which runs before this body, so the adm and
            // account helpers share one underlying HTTP client.
            AccountHelpers = new RestClientHelpers(serverUri, "api/account", timeout, Client);
        }

        public void SetToken(string token)
        {
            // Only Helpers receives the token; AccountHelpers is not touched, so calls made
            // through it are not affected.
            Helpers.AuthToken = token; return;
        }

        public AuthModel LoginUser(LoginModel info)
        {
            // The AuthModel reply is returned as it is; putting its token to use, for example
            // through SetToken, is up to the caller.
            return AccountHelpers.Post<AuthModel, LoginModel>(UriTemplates.BuildUri("Login"), info);
        }

        #region IAdmServerProxy Members

        /// <summary>
        /// Returns true or false depending upon whether the proxy being used is direct access
        /// or indirect access
        /// </summary>
        public bool UsesRepository
        {
            get
            {
                // Fixed at true for this REST client, whatever server it talks to.
                return true;
            }
        }

        public void ChangeDatabase(string databaseName)
        {

            // The body is a plain false; the database name travels both in the URI and in the
            // parameter dictionary, and the bool reply is dropped.
            Helpers.Put<bool>(UriTemplates.BuildUri("ChangeDb/{databaseName}", databaseName), false, GetParameters("databaseName", databaseName));
        }

        public void CreateCacheTables(string databaseName, long traceSessionId)
        {
            // traceSessionId is turned into a string so the four-string overload of GetParameters
            // can take it.
            Helpers.Post<bool>(UriTemplates.BuildUri("Db/{databaseName}/CreateCacheTables", databaseName), false, GetParameters("databaseName", databaseName, "traceSessionId", traceSessionId.ToString()));
        }

        public AdmServerConnection CreateConnection()
        {
            return Helpers.Post<AdmServerConnection, bool>(UriTemplates.BuildUri("Connection"), false);
        }

        public void Dispose(System.Guid serverObject)
        {
            Helpers.Delete(UriTemplates.BuildUri("Dispose/{objectGuid}", serverObject), "serverObject", serverObject.ToString());
        }

        public System.Guid ExecuteReader(VirtualQuery query)
        {
            // The route takes the database from the query itself, so query must not be null; the
            // Guid returned identifies the reader in FetchNext, GetReaderMetadata and Dispose.
            return Helpers.Post<Guid, VirtualQuery>(UriTemplates.BuildUri("Reader/Db/{databaseName}", query.DatabaseName), query);
        }

        public AdmServerDataObject[] FetchNext(System.Guid reader, int count)
        {
            // Asks for the next count rows of a reader opened by ExecuteReader; uses the
            // Guid-and-int overload of GetParameters.
            return Helpers.Get<AdmServerDataObject[]>(UriTemplates.BuildUri("Reader/{readerGuid}/{rowCount}", reader, count), GetParameters("reader", reader, "count", count));
        }

        public DataTable GetColumns(string databaseName, string entityName)
        {

            // The null-conditional means a null reply yields null instead of an exception from
            // ToDataTable.
            return Helpers.Get<AObject>(UriTemplates.BuildUri("Db/{databaseName}/Entity/{entityName}/Columns", databaseName, entityName), GetParameters("databaseName", databaseName, "entityName", entityName))?.ToDataTable();
        }

        public VirtualDbInfo GetDatabaseInfo(string databaseName)
        {
            return Helpers.Get<VirtualDbInfo>(UriTemplates.BuildUri("Db/{databaseName}", databaseName), GetParameters("databaseName", databaseName));
        }

        public DataTable GetDatabases(UserInfo user)
        {
            // Sends no parameter dictionary; a null reply gives null.
            return Helpers.Get<AObject>(UriTemplates.BuildUri("Databases"), null)?.ToDataTable();
        }

        public DataTable GetDataTypes()
        {
            return Helpers.Get<AObject>(UriTemplates.BuildUri("DataTypes"), null)?.ToDataTable();
        }

        public AdmDbMetadata GetDbMetadata(string databaseName, bool addDocument)
        {
            // addDocument goes into the path and is also sent in its string form, "True" or
            // "False".
            var result = Helpers.Get<AdmDbMetadata>(UriTemplates.BuildUri("Db/{databaseName}/Schema/{addDocument}", databaseName, addDocument), GetParameters("databaseName", databaseName, "addDocument", addDocument.ToString()));
            return result;
        }

        /// <summary>
        /// existingDate goes to the server as clientCopyDateTime, in round-trip format.
        /// </summary>
        public AdmDbMetadata GetDbMetadata(string databaseName, DateTime existingDate = default)
        {
            // A default DateTime is serialized too, so a call without a date still sends
            // clientCopyDateTime; EscapeDataString percent-encodes the round-trip text, so each
            // ':' becomes %3A.
            var methodParams = new Dictionary<string, object> { { "clientCopyDateTime", Uri.EscapeDataString(existingDate.ToString("o")) } };
            return Helpers.Get<AdmDbMetadata>(UriTemplates.BuildUri("Db/{databaseName}/Schema", databaseName), methodParams);
        }

        public AuthModel LoginActiveDirectoryUser(LoginModel info)
        {
            return AccountHelpers.Post<AuthModel, LoginModel>(UriTemplates.BuildUri("LoginActiveDirectoryUser"), info);
        }

        public long StartDataValidation(string databaseName, object validationOptions)
        {
            // validationOptions is posted as the body and the long from the server is returned
            // unchanged.
            return Helpers.Post<long, object>(UriTemplates.BuildUri("Db/Validation/{databaseName}", databaseName), validationOptions);
        }

        public DataTable GetForeignKeys(string databaseName, string parentEntity, string childEntity)
        {
            // Both entity names go into the path and into the three-pair parameter dictionary.
            return Helpers.Get<AObject>(UriTemplates.BuildUri("Db/{databaseName}/Parent/{parentEntity}/Child/{childEntity}", databaseName, parentEntity, childEntity),
                GetParameters("databaseName", databaseName, "parentEntity", parentEntity, "childEntity", childEntity))?.ToDataTable();
        }

        public AdmReaderMetadata GetReaderMetadata(Guid reader)
        {
            // Reads the column layout of a reader opened by ExecuteReader.
            var result = Helpers.Get<AdmReaderMetadata>(UriTemplates.BuildUri("Reader/{readerGuid}/Schema", reader), GetParameters("reader", reader));
            return result;
        }

        public DataTable GetTables(string databaseName)
        {
            return Helpers.Get<AObject>(UriTemplates.BuildUri("Db/{databaseName}/Entities", databaseName), GetParameters("databaseName", databaseName))?.ToDataTable();
        }

        public void OpenConnection(string connectionString)
        {
            // The connection string is sent only in the parameter dictionary with a null body, and
            // the Dictionary reply is discarded.
            Helpers.Post<Dictionary<string, object>>(UriTemplates.BuildUri("Open"), null, GetParameters("connectionString", connectionString));
        }

        public void PauseCaching(string databaseName, string entityName)
        {
            // PauseCaching, RepopulateCache and ResumeCaching differ only in the last route
            // segment; each sends false as the body and ignores the bool reply.
            Helpers.Put<bool>(UriTemplates.BuildUri("Db/{databaseName}/Entity/{entityName}/PauseCaching", databaseName, entityName), false, GetParameters("databaseName", databaseName, "entityName", entityName));
        }

        public void RebuildSchedules(string databaseName)
        {
            Helpers.Put<bool>(UriTemplates.BuildUri("Db/{databaseName}/RebuildSchedules", databaseName), false, GetParameters("databaseName", databaseName));
        }

        public void RepopulateCache(string databaseName, string entityName)
        {
            Helpers.Put<bool>(UriTemplates.BuildUri("Db/{databaseName}/Entity/{entityName}/RepopulateCache", databaseName, entityName), false, GetParameters("databaseName", databaseName, "entityName", entityName));
        }

        public void ResumeCaching(string databaseName, string entityName)
        {
            Helpers.Put<bool>(UriTemplates.BuildUri("Db/{databaseName}/Entity/{entityName}/ResumeCaching", databaseName, entityName), false, GetParameters("databaseName", databaseName, "entityName", entityName));
        }

        #endregion

        public EntityCacheInfo GetCacheInfo(string databaseName, string entityName)
        {
            // Routes under "Cache/Db" return cache status for one entity here, with more detail in
            // GetCacheInfoDetailed, or for every entity of a database in GetCacheInfos.
            return Helpers.Get<EntityCacheInfo>(UriTemplates.BuildUri("Cache/Db/{databaseName}/Entity/{entityName}/Cache", databaseName, entityName), GetParameters("databaseName", databaseName, "entityName", entityName));
        }

        public EntityCacheInfoDetailed GetCacheInfoDetailed(string databaseName, string entityName)
        {
            return Helpers.Get<EntityCacheInfoDetailed>(UriTemplates.BuildUri("Cache/Db/{databaseName}/Entity/{entityName}/CacheDetailed", databaseName, entityName), GetParameters("databaseName", databaseName, "entityName", entityName));
        }

        public EntityCacheInfo[] GetCacheInfos(string databaseName)
        {
            return Helpers.Get<EntityCacheInfo[]>(UriTemplates.BuildUri("Cache/Db/{databaseName}/Cache", databaseName), GetParameters("databaseName", databaseName));
        }
        #endregion

        #region Parameters

        /// <summary>
        /// Each overload builds a fresh dictionary through collection-initializer Add calls, so
        /// passing the same key twice throws ArgumentException rather than overwriting.
        /// </summary>
        Dictionary<string, object> GetParameters(string pKey, Guid pValue)
        {

            return new Dictionary<string, object> { { pKey, pValue } }; ;
        }

        Dictionary<string, object> GetParameters(string pKey, string pValue)
        {
            return new Dictionary<string, object> { { pKey, pValue } }; ;
        }

        /// <summary>
        /// Used by FetchNext; the int value stays boxed as an int, not a string.
        /// </summary>
        Dictionary<string, object> GetParameters(string pKey, Guid pValue, string pKey2, int pValue2)
        {

            return new Dictionary<string, object> { { pKey, pValue }, { pKey2, pValue2 } };
        }

        Dictionary<string, object> GetParameters(string pKey2, string pValue2, string pKey3, string pValue3)
        {

            return new Dictionary<string, object>{ { pKey2, pValue2 }, { pKey3, pValue3 } };
        }

        Dictionary<string, object> GetParameters(string pKey, string pValue, string pKey2, string pValue2, string pKey3, string pValue3)
        {

            return new Dictionary<string, object> { { pKey, pValue }, { pKey2, pValue2 }, { pKey3, pValue3 } };
        }
        #endregion
    }
}
