/*
 * Typed key/value access to a Snowflake connection string. Each property reads and writes a single
 * key through the base class's GetString and SetString, and the constants below are the exact key
 * names that appear in the text. Both constructors set the binary input format to BASE64. In the
 * string constructor that assignment runs after parsing, so any Binary_Input_Format in the
 * supplied string is replaced. The connection timeout is kept as text, so callers convert it
 * themselves.
 */
using System.Data.Common;
using Selmerel.Core;

namespace Selmerel.Database2
{
    public class SfConnectionStringBuilder : DbConnectionStringBuilderBase
    {
        #region Constants

        /// <summary>
        /// These values are the literal key names written into the connection string. Changing one
        /// changes the text that the Snowflake driver receives.
        /// </summary>
        private const string _Server = "Host";
        private const string _Account = "Account";
        private const string _Schema = "Schema";
        private const string _UserIdProp = "User";
        private const string _PasswordProp = "Password";
        private const string _Database = "Db";
        private const string _Warehouse = "Warehouse";
        private const string _Role = "Role";
        private const string _AuthenticationProviderType = "Authenticator";
        private const string _ConnectionTimeout = "Connection_Timeout";
        private const string _Binary_Input_Format = "Binary_Input_Format";
        private const string _Binary_Output_Format = "Binary_Output_Format";

        #endregion


        #region Constructors

        public SfConnectionStringBuilder()
        {
            BinaryInputFormat = "BASE64";
        }

        /// <summary>
        /// ConnectionString is assigned first so the BASE64 setting that follows takes precedence
        /// over the parsed value.
        /// </summary>
        public SfConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
            BinaryInputFormat = "BASE64";
        }


        #endregion


        #region Properties

        public string BinaryInputFormat
        {
            get => GetString(_Binary_Input_Format);
            set => SetString(_Binary_Input_Format, value);
        }

        public string Account
        {
            get => GetString(_Account);
            set => SetString(_Account, value);
        }

        public string Schema
        {
            get => GetString(_Schema);
            set => SetString(_Schema, value);
        }

        public string Server
        {
            get => GetString(_Server);
            set => SetString(_Server, value);
        }

        public string User
        {
            get => GetString(_UserIdProp);
            set => SetString(_UserIdProp, value);
        }

        public string Password
        {
            get => GetString(_PasswordProp);
            set => SetString(_PasswordProp, value);
        }

        public string Database
        {
            get => GetString(_Database);
            set => SetString(_Database, value);
        }

        public string Warehouse
        {
            get => GetString(_Warehouse);
            set => SetString(_Warehouse, value);
        }

        public string Role
        {
            get => GetString(_Role);
            set => SetString(_Role, value);
        }

        public string AuthenticationProviderType
        {
            get => GetString(_AuthenticationProviderType);
            set => SetString(_AuthenticationProviderType, value);
        }


        /// <summary>
        /// Stored as a string, for example "30", which is not checked to be numeric here.
        /// </summary>
        public string ConnectionTimeout
        {
            get => GetString(_ConnectionTimeout);
            set => SetString(_ConnectionTimeout, value);
        }

        #endregion
    }
}
