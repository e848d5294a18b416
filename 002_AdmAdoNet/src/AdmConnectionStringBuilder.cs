using Selmerel.Core;

namespace Adm.Ado.Net
{
    /// <summary>
    /// Selmerel Data Model Connection string.
    /// </summary>
    public class AdmConnectionStringBuilder : DbConnectionStringBuilderBase
    {
        /// <summary>
        /// Key names inside the connection string. Changing them breaks connection strings that
        /// have been saved.
        /// </summary>
        private const string _Server = "Server";
        private const string _User = "User";
        private const string _Password = "Password";
        private const string _Port = "Port";
        private const string _Database = "Database";
        private const string _AuthenticationType = "AuthenticationType";
        private const string _IsTree = "IsTree";
        private const string _IsWindowsUser = "IsWindowsUser";
        private const string _AccessToken = "AccessToken";
        public string Server
        {
            get => GetString(_Server);
            set => SetString(_Server, value);
        }

        public int Port
        {
            get => GetInt(_Port);
            set => SetString(_Port, value);
        }

        public string User
        {
            get => GetString(_User);
            set => SetString(_User, value);
        }

        public string Password
        {
            get => GetString(_Password);
            set => SetString(_Password, value);
        }

        public string Database
        {
            get => GetString(_Database);
            set => SetString(_Database, value);
        }

        public string AuthenticationType
        {
            get => GetString(_AuthenticationType);
            set => SetString(_AuthenticationType, value);
        }

        /// <summary>
        /// Read by the connection and sent with every query as the tree-mode flag.
        /// </summary>
        public bool IsTree
        {
            get => GetBool(_IsTree);
            set => SetString(_IsTree, value);
        }

        /// <summary>
        /// The connection logs in as a directory (Windows) user instead of with user and password.
        /// </summary>
        public bool IsWindowsUser
        {
            get => GetBool(_IsWindowsUser);
            set => SetString(_IsWindowsUser, value);
        }

        /// <summary>
        /// A token already issued to the user; when set, the connection uses it instead of logging in.
        /// </summary>
        public string AccessToken
        {
            get => GetString(_AccessToken);
            set => SetString(_AccessToken, value);
        }
    }
}
