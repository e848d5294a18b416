/*
 * Implements the OData connection: Open copies server and service from the connection string and
 * then forces the service metadata to load. Metadata is read from the service's $metadata CSDL
 * through RestClientOData, turned into Table objects, and kept in a process-wide cache keyed by
 * service URI plus authentication fields, where it is reused while the server reports it current.
 * Schema queries, commands and transactions are served by OData-specific types that read tables
 * back through GetTable and GetAllTables. Failures are raised as ODataProviderException, with JSON
 * error bodies reduced to their message field.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Xml;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Oql.Ado;
using Microsoft.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.Edm.Csdl;
using Newtonsoft.Json.Linq;

namespace Selmerel.OData.Ado
{
    public class ODataConnection : BaseConnection, IAqlConnection
    {
        #region Test Server values
        public const string TestServer = "http://services.odata.org/V4";
        public const string TestService = "Northwind/Northwind.svc";
        #endregion

        public Guid LastInsertId;
        ODataConnectionStringBuilder _ConnStringBuilder;
        ODataMetadata _ODataMetadata;
        private string _server;
        private string _serviceUri;
        
        public override string DataSource => string.Empty;
        public override string ServerVersion => string.Empty;
        public bool UseSandbox { get; set; }
        protected override DbProviderFactory DbProviderFactory => ODataDbProviderFactory.Instance;

        public string AbsoluteServiceUri => Server + "/" + ServiceUri;
        /// <summary>
        /// Static, so it is shared by every connection; each entry pairs the time the metadata was
        /// built with the metadata itself.
        /// </summary>
        private static readonly ConcurrentDictionary<string, (DateTime, ODataMetadata)> CachedMetadata = new ConcurrentDictionary<string, (DateTime, ODataMetadata)>();

        /// <summary>
        /// Joins the service URI with the auth scheme, flow, token, token URL, user name and
        /// password fields, so different credentials against the same service get separate entries;
        /// a null DbInfo or ApiAuth contributes empty text.
        /// </summary>
        public string CacheKey => $"{AbsoluteServiceUri}{DbInfo?.ApiAuth?.ApiSecuritySchemeType}{DbInfo?.ApiAuth?.oAuthFlowObjectType}{DbInfo?.ApiAuth?.Token?.AccessToken}{DbInfo?.ApiAuth?.AccesTokenUrl}{DbInfo?.ApiAuth?.Username}{DbInfo?.ApiAuth?.Password.E}{DbInfo?.ApiAuth?.Password.Value}";

        public string Server
        {
            get => _server?.Trim('/'); 
            set => _server = value;
        }

        public string ServiceUri
        {
            get => _serviceUri?.Trim('/'); 
            set =>_serviceUri = value;
        }

        public ODataConnectionStringBuilder ConnectionStringBuilder
        {
            get
            {
                // Built from ConnectionString on first access and reused afterwards.
                return _ConnStringBuilder ??= new ODataConnectionStringBuilder(ConnectionString);
            }
        }
        
        internal ODataMetadata ODataMetadata
        {
            // The first read loads metadata from the cache or the server; assigning null makes the
            // next read load it again.
            get => _ODataMetadata ?? (_ODataMetadata = LoadMetadata());
            set => _ODataMetadata = value;
        }
        
        public IDataModel DataModel => ODataMetadata?.DataModel;

        public override DataModelContext DataModelContext
        {
            get
            {
                try
                {
                    // The model comes from a shared cache keyed by this connection and DbInfo, and
                    // a CPException is rethrown as the provider's exception type.
                    var model = JaldaLinContext.DataModelCache.GetDataModel(this, DbInfo);
                    return new DataModelContext() { Model = model, DataProviderType = DataProviderType.OData };
                }
                catch(CPException e)
                {
                    throw CreateException(e.Message, e);
                }
            }
        }
        
        public DatabaseInfo DbInfo { get; set; }
        public override string Database => string.Empty;

        public override void Open()
        {
            try
            {
                var builder = ConnectionStringBuilder;
                Server = builder.Server;
                ServiceUri = builder.ServiceName;
                // LoadTables only returns ODataMetadata.Tables; calling it here forces the
                // metadata to load before base.Open, so an unreachable service or unreadable
                // $metadata makes Open fail.
                LoadTables();
                base.Open();
            }
            catch (Exception exp)
            {
                // Any failure is rewrapped with ExtractMessage applied, so a JSON error body shows
                // only its message text.
                throw new ODataProviderException(ExtractMessage(exp.Message), exp);
            }
        }

        public Table GetTable(TableInfo tableInfo)
        {
            if(ODataMetadata.Tables.TryGetValue(tableInfo.FullName, out var table))
                return table;
            
            throw new ODataProviderException(string.Format(Messages.TableP0DoesNotExist.Text, tableInfo.Name));
        }

        public Table[] GetAllTables()
        {
            return ODataMetadata?.Tables.Values.ToArray() ?? Array.Empty<Table>();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new ODataTransaction(this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new ODataCommand();
        }

        protected override DataTable GetTables(string[] restrictions)
        {
            return new ODataTablesSchema().GetTables(this, restrictions);
        }

        protected override DataTable GetColumns(string[] restrictions)
        {
            // The second restriction value is taken as the table name.
            return new ODataColumnSchema().GetColumns(this, restrictions[1]);
        }

        protected override DataTable GetForeignKeys(string[] restrictions)
        {
            return new ODataForeignKeySchema().GetForeignKeySchema(this, restrictions);
        }

        protected override DataTable GetDataTypes()
        {
            var dataTypeSchema = new ODataDataTypeSchema();
            return dataTypeSchema.GetSchema();
        }

        public override DbException CreateException(string message, Exception inner = null)
        {
            if(inner != null)
                return new ODataProviderException(message, inner);
            
            return new ODataProviderException(message);
        }

        internal IEdmModel LoadModel() => null;

        internal Dictionary<string, Table> LoadTables()
        {
            return ODataMetadata.Tables;
        }

        public ODataUri BuildQueryUri()
        {
            return new ODataUri { ServiceRoot = new Uri(Server + "/" + ServiceUri) };
        }
        
        internal RestClientOData CreateClient()
        {
            // DbInfo must be set before this is called; the timeout is 30 and no extra header
            // types are sent.
            return new RestClientOData(Server, ServiceUri, 30, HttpHeaderTypes.None, DbInfo.ApiAuth);
        }
        
        private ODataMetadata LoadMetadata()
        {
            try
            {
                // A cached entry is reused only if the server confirms it is not stale, and that
                // check costs a request of its own.
                if(CachedMetadata.TryGetValue(CacheKey, out var timeAndMetadata) && !IsCacheStale(timeAndMetadata.Item1))
                    return timeAndMetadata.Item2;

                using (var client = CreateClient())
                using (var stream = client.GetStream("$metadata", true))
                using (var reader = XmlReader.Create(stream))
                {
                    var model = CsdlReader.Parse(reader);
                    var builder = new DataModelBuilder(model, DbInfo);
                    var tables = builder.BuildTables();
                    // The entry is stored with the current local time, which the next staleness
                    // check sends to the server.
                    CachedMetadata[CacheKey] = (DateTime.Now, new ODataMetadata(DbInfo, tables){EdmModel = model});
                    return CachedMetadata[CacheKey].Item2;
                }
            }
            catch (Exception err)
            {
                throw new ODataProviderException(ExtractMessage(err.Message), err);
            }
        }

        private bool IsCacheStale(DateTime timestamp)
        {
            try
            {
                using var client = CreateClient();
                return client.GetCacheStale(timestamp);
            }
            catch (Exception)
            {
                // Any failure, including a network error, counts as stale, so the metadata is
                // fetched again.
                return true;
            }
        }

        private string ExtractMessage(string exception)
        {
            var result = exception;
            exception = exception.Trim();
            // Only text that is wrapped in braces or brackets after trimming is treated as JSON;
            // anything else is returned untrimmed.
            if((!exception.StartsWith("{") || !exception.EndsWith("}")) && (!exception.StartsWith("[") || !exception.EndsWith("]")))
            {
                return result;
            }

            try
            {
                // For {"message":"Not found"} this yields "Not found"; JSON without a message
                // field yields the service-does-not-exist text with AbsoluteServiceUri, and if
                // parsing or indexing throws, the original text is kept.
                result = JToken.Parse(exception)["message"]?.ToString() ?? string.Format(Messages.ServiceP0DoesNotExist.Text, AbsoluteServiceUri);
            }
            catch
            {
                // ignored
            }

            return result;
        }
    }
}
