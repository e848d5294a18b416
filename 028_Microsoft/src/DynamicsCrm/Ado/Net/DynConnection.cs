using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Crm.Sdk.Messages;
using Microsoft.PowerPlatform.Dataverse.Client;
using Selmerel.Core;
using Selmerel.Oql.Ado;
using static Selmerel.Localization.Localizable;

namespace DynamicsCrm.Ado.Net
{
    /// <summary>
    /// Connection to a Dynamics CRM organization through the Dataverse service client. The
    /// entity metadata is read once, on first use, and read again after it is published.
    /// </summary>
    public class DynConnection : BaseConnection, IAqlConnection
    {
        private DynMetadata _Metadata;
        private string _DataSource;

        public DynConnection()
        {
        }

        /// <summary>
        /// The id of the record that the last single insert created.
        /// </summary>
        public Guid LastInsertId { get; set; }

        public DatabaseInfo DbInfo { get; set; }

        /// <summary>
        /// The organization service; set by Open and released by Close.
        /// </summary>
        public ServiceClient CrmOrganizationService { get; private set; }

        public override string DataSource => _DataSource;

        public override string Database => CrmOrganizationService?.ConnectedOrgUniqueName ?? string.Empty;

        public override string ServerVersion => CrmOrganizationService?.ConnectedOrgVersion?.ToString() ?? string.Empty;

        protected override DbProviderFactory DbProviderFactory => DynDbProviderFactory.Instance;

        public override DataModelContext DataModelContext
        {
            get
            {
                try
                {
                    var model = JaldaLinContext.DataModelCache.GetDataModel(this, DbInfo);
                    return new DataModelContext { Model = model, DataProviderType = DataProviderType.DynamicsCrm };
                }
                catch (CPException e)
                {
                    throw CreateException(e.Message, e);
                }
            }
        }

        private DynMetadata Metadata
        {
            get
            {
                CheckConnectionState();
                return _Metadata ??= new DynTablesSchema().LoadMetadata(CrmOrganizationService);
            }
        }

        public override void Open()
        {
            try
            {
                var builder = new DynConnectionStringBuilder { ConnectionString = ConnectionString };
                _DataSource = builder.Server;
                CrmOrganizationService = CreateService(builder);
                _Metadata = null;
                SetState(ConnectionState.Open);
            }
            catch (DynException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new DynException(ex.Message, ex);
            }
        }

        /// <summary>
        /// A server without a scheme is reached over the connection string's protocol, or https
        /// when none is given. An access token, when present, is used in place of the client
        /// credentials.
        /// </summary>
        private static ServiceClient CreateService(DynConnectionStringBuilder builder)
        {
            var server = builder.Server.Trim();
            if (!server.Contains("://"))
                server = (string.IsNullOrWhiteSpace(builder.Protocol) ? "https" : builder.Protocol) + "://" + server;
            var uri = new Uri(server);

            var accessToken = builder.AccessToken;
            var service = !string.IsNullOrWhiteSpace(accessToken)
                ? new ServiceClient(uri, _ => Task.FromResult(accessToken), true, null)
                : new ServiceClient(uri, builder.ClientID, builder.ClientSecret, true, null);

            if (!service.IsReady)
            {
                var error = service.LastError;
                var inner = service.LastException;
                service.Dispose();
                throw new DynException(string.IsNullOrWhiteSpace(error) ? inner?.Message : error, inner);
            }

            return service;
        }

        public override void Close()
        {
            CrmOrganizationService?.Dispose();
            CrmOrganizationService = null;
            _Metadata = null;
            base.Close();
        }

        public Table GetTable(TableInfo tableInfo)
        {
            if (Metadata.Tables.TryGet(tableInfo.Name, out var table))
                return table;

            throw new DynException(string.Format(Messages.TableP0DoesNotExist.Text, tableInfo.Name));
        }

        public Table[] GetAllTables()
        {
            return Metadata.Tables.ToArray();
        }

        /// <summary>
        /// Publishes all customizations, so created or deleted entities and attributes take
        /// effect, and drops the loaded metadata so that it is read again.
        /// </summary>
        public void PublishMetadata()
        {
            CheckConnectionState();
            CrmOrganizationService.Execute(new PublishAllXmlRequest());
            _Metadata = null;
        }

        /// <summary>
        /// The organizations that the connection's server and credentials reach: the one the
        /// service client connects to.
        /// </summary>
        public string[] GetOrganizations()
        {
            if (State != ConnectionState.Open)
                Open();

            return new[] { CrmOrganizationService.ConnectedOrgFriendlyName };
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException();
        }

        protected override DbCommand CreateDbCommand()
        {
            return new DynCommand { Connection = this };
        }

        protected override DataTable GetTables(string[] restrictions)
        {
            CheckConnectionState();
            return new DynTablesSchema().GetTables(this, restrictions);
        }

        protected override DataTable GetColumns(string[] restrictions)
        {
            return new DynColumnSchema().GetColumns(this, restrictions[1]);
        }

        protected override DataTable GetForeignKeys(string[] restrictions)
        {
            CheckConnectionState();
            return new DynForeignKeySchema().GetForeignKeySchema(this, restrictions);
        }

        protected override DataTable GetDataTypes()
        {
            return new DynDataTypeSchema().GetSchema();
        }

        public override DbException CreateException(string message, Exception inner = null)
        {
            if (inner != null)
                return new DynException(message, inner);
            return new DynException(message);
        }
    }
}
