/*
 * Forwards each IAdmServerProxy call to an AdmRemotingServer held by the TransferServerClientBase
 * base class, which either connects through a server URI or wraps a server instance passed in.
 * Each operation calls the matching Server method through ServerResponseHandlers.Run or
 * RunAndReturn, so result and error handling are left to those helpers. The login methods return
 * null and SetToken only stores the token, so no call here carries authentication.
 * CreateConnection is the one operation that checks Server for null before calling it.
 */
using Selmerel.Core;
using Selmerel.Transfer.AdmServer;
using System;
using System.Data;
using System.Runtime.Remoting;

namespace Selmerel.Transfer.Server
{
    public class AdmRemotingProxy : TransferServerClientBase<AdmRemotingServer>, IAdmServerProxy
    {
        /// <summary>
        /// Connects by URI; forceConnect and the value 100 go to the base constructor as they are.
        /// </summary>
        public AdmRemotingProxy(string serverUri, bool forceConnect = false) : base(serverUri, forceConnect, 100)
        {
        }

        /// <summary>
        /// Used when the server is local.
        /// </summary>
        public AdmRemotingProxy(AdmRemotingServer server, bool forceConnect = false) : base(server)
        {
        }

        #region TransferServerClientBase Overrides

        /// <summary>
        /// Gives the base class the ADM service name from ServerConstants.
        /// </summary>
        protected override string ServiceName => ServerConstants.AdmServiceName;

        #endregion

        #region IAdmServerProxy Members

        /// <summary>
        /// Token handed over after LoginUser. Calls to the server in this process carry no token,
        /// so it is only kept.
        /// </summary>
        public string AuthToken { get; private set; }

        /// <summary>
        /// Only stores the token in AuthToken; no call in this class sends it.
        /// </summary>
        public void SetToken(string token)
        {
            AuthToken = token;
        }

        /// <summary>
        /// The server runs in this process and takes no login, so no AuthModel is returned and
        /// callers (AdmConnection) set no token.
        /// </summary>
        public AuthModel LoginUser(LoginModel info)
        {
            return null;
        }

        /// <summary>
        /// Like LoginUser, returns null without calling the server.
        /// </summary>
        public AuthModel LoginActiveDirectoryUser(LoginModel info)
        {
            return null;
        }

        public void ChangeDatabase(string databaseName)
        {
            ServerResponseHandlers.Run(() => Server.ChangeDatabase(databaseName));
        }

        public AdmServerConnection CreateConnection()
        {
            // Throws AdmException when no server instance is held, instead of calling through a
            // null Server.
            if (Server == null)
            {
                throw new Adm.Ado.Net.AdmException(string.Format("Selmerel Virtual Server is not present in this process."));
            }
            // The method group Server.CreateConnection is passed directly, since it takes no
            // arguments.
            return ServerResponseHandlers.Run(Server.CreateConnection);
        }

        public void Dispose(Guid serverObject)
        {
            ServerResponseHandlers.Run(() => Server.Dispose(serverObject));
        }

        public Guid ExecuteReader(VirtualQuery query)
        {
            // The returned Guid is the reader handle that FetchNext and GetReaderMetadata take.
            return ServerResponseHandlers.Run(() => Server.ExecuteReader(query));
        }

        public AdmServerDataObject[] FetchNext(Guid reader, int count)
        {
            // RunAndReturn takes the method group and its arguments separately, so no lambda is
            // needed.
            return ServerResponseHandlers.RunAndReturn(Server.FetchNext, reader, count);
        }

        public DataTable GetColumns(string databaseName, string entityName)
        {
            return ServerResponseHandlers.RunAndReturn(Server.GetColumns, databaseName, entityName);
        }

        public VirtualDbInfo GetDatabaseInfo(string databaseName)
        {
            return ServerResponseHandlers.Run(() => Server.GetDatabaseInfo(databaseName));
        }

        public DataTable GetDatabases(UserInfo user)
        {
            return ServerResponseHandlers.Run(() => Server.GetDatabases(user));
        }

        public DataTable GetDataTypes()
        {
            return ServerResponseHandlers.Run(() => Server.GetDataTypes());
        }

        public AdmDbMetadata GetDbMetadata(string databaseName, DateTime existingDate = default)
        {
            // When existingDate is left out it is DateTime's default value, and it is passed to
            // the server unchanged.
            return ServerResponseHandlers.Run(() => Server.GetDbMetadata(databaseName, existingDate));
        }

        public long StartDataValidation(string databaseName, object validationOptions)
        {
            return ServerResponseHandlers.Run(() => Server.StartDataValidation(databaseName, validationOptions));
        }

        public DataTable GetForeignKeys(string database, string parentEntity, string childEntity)
        {
            return ServerResponseHandlers.RunAndReturn(Server.GetForeignKeys, database, parentEntity);
        }

        public AdmReaderMetadata GetReaderMetadata(Guid reader)
        {
            // This Run overload takes the method group and the reader handle rather than a lambda.
            return ServerResponseHandlers.Run(Server.GetReaderMetadata, reader);
        }

        public DataTable GetTables(string databaseName)
        {
            // Server.GetTables returns a Response<DataTable>, so the type arguments are named
            // explicitly and .Result unwraps the table.
            return ServerResponseHandlers.RunAndReturn<Response<DataTable>, string>(Server.GetTables, databaseName).Result;
        }

        public void OpenConnection(string connectionString)
        {
            ServerResponseHandlers.Run(() => Server.OpenConnection(connectionString));
        }

        public void RebuildSchedules(string databaseName)
        {
            ServerResponseHandlers.Run(() => Server.RebuildSchedules(databaseName));
        }

        public void RepopulateCache(string databaseName, string entityName)
        {
            ServerResponseHandlers.Run(() => Server.RepopulateCache(databaseName, entityName));
        }

        public EntityCacheInfo GetCacheInfo(string databaseName, string entityName)
        {
            return ServerResponseHandlers.Run(() => Server.GetCacheInfo(databaseName, entityName));
        }

        public EntityCacheInfoDetailed GetCacheInfoDetailed(string databaseName, string entityName)
        {
            return ServerResponseHandlers.Run(() => Server.GetCacheInfoDetailed(databaseName, entityName));
        }

        public EntityCacheInfo[] GetCacheInfos(string databaseName)
        {
            return ServerResponseHandlers.Run(() => Server.GetCacheInfos(databaseName));
        }


        #endregion
    }
}
