/*
 * Exposes the OData connection-string keys as typed string properties, each reading and writing
 * one key through the base builder's GetString and SetString; ODataConnection.Open reads Server
 * and ServiceName from it.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Database
{
    public class ODataConnectionStringBuilder : DbConnectionStringBuilderBase
    {
        private const string _Policy = "Policy";
        private const string _Server = "Server";
        /// <summary>
        /// ServiceName is stored under the key "Service", not "ServiceName", and UserId is stored
        /// under "UserID".
        /// </summary>
        private const string _Service = "Service";
        private const string _UserIdProp = "UserID";
        private const string _PasswordProp = "Password";
        private const string _AuthenticationProviderType = "AuthenticationProviderType";

        public ODataConnectionStringBuilder() { }

        public ODataConnectionStringBuilder(string connectionString)
        {
            // Later property reads come from the connection string assigned here.
            ConnectionString = connectionString;
        }

        public string Policy
        {
            get => GetString(_Policy);
            set => SetString(_Policy, value);
        }

        public string Server
        {
            get => GetString(_Server);
            set => SetString(_Server, value);
        }

        public string UserId
        {
            get => GetString(_UserIdProp);
            set => SetString(_UserIdProp, value);
        }

        public string Password
        {
            get => GetString(_PasswordProp);
            set => SetString(_PasswordProp, value);
        }

        public string AuthenticationProviderType
        {
            get => GetString(_AuthenticationProviderType);
            set => SetString(_AuthenticationProviderType, value);
        }

        public string ServiceName
        {
            get => GetString(_Service);
            set => SetString(_Service, value);
        }
    }
}
