/*
 * Connection to a data-model server reached through a server proxy. Open reads the connection
 * string, gets a proxy for the named server or the local machine, sets an auth token, and then
 * creates and opens the server connection. ChangeDatabase and the schema queries (tables, columns,
 * databases, foreign keys) go through that proxy, so they need a successful Open first.
 * Transactions come back as AdmTransaction, whatever isolation level is asked for.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Oql.Ado;
using System;
using System.Data;
using System.Data.Common;
using System.Net.Sockets;

namespace Adm.Ado.Net
{
    public class AdmConnection : BaseConnection
    {
        private string _DataSource;
        private string _Database;
        /// <summary>
        /// Stays null until Open gets a proxy; ChangeDatabase and every schema method dereference
        /// it directly.
        /// </summary>
        internal IAdmServerProxy Server;
        internal AdmServerConnection ServerConnection;

        public AdmConnection()
        {
        }

        public override DataModelContext DataModelContext => null;

        public override void ChangeDatabase(string databaseName)
        {
            Server.ChangeDatabase(databaseName);
        }

        /// <summary>
        /// AdmDbProvider.CreateConnection sets this; GetDatabases reads the user from it.
        /// </summary>
        public DatabaseInfo DbInfo { get; set; }

        public override string DataSource => _DataSource;

        public override string Database => _Database;

        public override string ServerVersion => Server?.ServerInfo?.MajorVersion + Server?.ServerInfo?.MinorVersion;

        protected override DbProviderFactory DbProviderFactory => AdmDbProviderFactory.Instance;

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new AdmTransaction(this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new AdmCommand();
        }

        protected override DataTable GetTables(string[] restrictions)
        {
            // The first restriction selects the database; when it is null the database from the
            // connection string is used. Restrictions must hold at least one element.
            var databaseName = restrictions[0] ?? Database;
            return Server.GetTables(databaseName);
        }

        protected override DataTable GetColumns(string[] restrictions)
        {
            // The second restriction is the table name and must not be blank. The database always
            // comes from the connection, never from the restrictions.
            if (string.IsNullOrWhiteSpace(restrictions[1]))
                throw new AdmException(Strings.TableNameMustBeProvided);

            return Server.GetColumns(Database, restrictions[1]);
        }

        protected override DataTable GetDatabases()
        {
            // When no user is set on DbInfo, the databases are listed for the user "admin".
            return Server.GetDatabases(new UserInfo(DbInfo.User ?? "admin"));
        }

        protected override DataTable GetForeignKeys(string[] restrictions)
        {
            // Passes the database from the first restriction, or the connection's database if that
            // is null, and the fourth restriction as it stands.
            return Server.GetForeignKeys(restrictions[0] ?? Database, restrictions[3], "Dummy");
        }

        protected override DataTable GetDataTypes()
        {
            // A new schema object is made on each call, but its table is cached in a static field,
            // so the same DataTable instance comes back each time.
            var schema = new AdmDataTypeSchema();
            return schema.GetSchema();
        }

        public override DbException CreateException(string message, Exception inner = null)
        {
            if (inner != null) return new AdmException(message, inner);
            return new AdmException(message);
        }

        public bool IsTree { get; private set; }

        public override void Open()
        {
            try
            {
                var scb = new AdmConnectionStringBuilder
                {
                    ConnectionString = ConnectionString
                };

                _DataSource = scb.Server;
                _Database = scb.Database;
                IsTree = scb.IsTree;

                // A blank or empty Server setting means the local machine, for example
                // Environment.MachineName.
                var serverName = string.IsNullOrWhiteSpace(scb.Server) ? Environment.MachineName : scb.Server;

                var admServerProxyFactory = JaldaLinContext.Servers;

                Server = admServerProxyFactory.CreateAdm(serverName, 100);

                // The message puts the server and, if Port is not 0, ":port" before the text. For
                // Server "srv" and Port 7000 it starts with "srv:7000". This exception is caught
                // below and wrapped again.
                if (Server == null)
                    throw new AdmException(scb.Server + (scb.Port == 0 ? string.Empty : $":{scb.Port}") +
                                                Messages.IsNotAvailable.Text);

                // The user must log in and the token be set before the connection is created and
                // opened, because later calls are authenticated by that token.
                // A token given in the connection string is used as it is; a directory user logs
                // in through the directory login.
                if (!string.IsNullOrEmpty(scb.AccessToken))
                    Server.SetToken(scb.AccessToken);
                else
                {
                    var login = new LoginModel {User = scb.User, Password = scb.Password};
                    // The IsWindowsUser setting chooses directory login over user-and-password
                    // login.
                    var authModel = scb.IsWindowsUser ? Server.LoginActiveDirectoryUser(login) : Server.LoginUser(login);

                    // If the login returns no model, SetToken receives null.
                    Server.SetToken(authModel?.AuthToken);
                }

                // Creating and opening the server connection come after the token is set, as the
                // comment above requires.
                ServerConnection = Server.CreateConnection();

                Server.OpenConnection(ConnectionString);
                
                // The state becomes Open only after every server call has succeeded. If any call
                // throws, the state is left unchanged.
                SetState(ConnectionState.Open);
            }
            catch (Exception ex)
            {
                // A socket failure inside the error gets a message naming the server and port,
                // followed by the original text. Any other failure is wrapped with its own
                // message.
                if (ex.InnerException is SocketException)
                {
                    var scb = new AdmConnectionStringBuilder
                    {
                        ConnectionString = ConnectionString
                    };
                    throw new AdmException(scb.Server + (scb.Port == 0 ? string.Empty : $":{scb.Port}") + Messages.IsNotAvailable.Text + ex.Message, ex);
                }

                throw new AdmException(ex.Message, ex);
            }
        }

        public override void Close()
        {
            // The state is set to Closed before the base close runs.
            SetState(ConnectionState.Closed);
            base.Close();
        }
    }
}
