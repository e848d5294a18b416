/*
 * Exposes SAP connection settings as string properties over the key/value store of
 * DbConnectionStringBuilder, with each property reading and writing one fixed key. Getters return
 * an empty string for an absent key instead of throwing, and setters store the value as text.
 * Parsing of an existing connection string is left to the base ConnectionString setter.
 */
using Selmerel.Localization;
using System;
using System.Data.Common;

namespace Sap.Ado.Net
{
    public class SapConnectionStringBuilder : DbConnectionStringBuilder
    {
        #region Properties

        /// <summary>
        /// Key names used in the connection string; Name is stored under "_Name", and both User and
        /// UserId share the "User" key.
        /// </summary>
        private const string _Name = "_Name";
        private const string _Policy = "Policy";
        private const string _IsOnPremise = "IsOnPremise";
        private const string _Server = "Server";

        private const string _PasswordProp = "Password";
        private const string _Language = "Language";
        private const string _PoolSize = "PoolSize";
        private const string _User = "User";
        private const string _Client = "Client";
        private const string _Partner = "Partner";
        private const string _DestinationName = "DestinationName";
        private const string _SystemNumber = "SystemNumber";
        private const string _SystemID = "SystemID";

        public string User
        {
            get => GetString(_User);
            set => SetString(_User, value);
        }

        public string Name
        {
            get => GetString(_Name);
            set => SetString(_Name, value);
        }

        public string Language
        {
            get => GetString(_Language);
            set => SetString(_Language, value);
        }

        public string PoolSize
        {
            get => GetString(_PoolSize);
            set => SetString(_PoolSize, value);
        }

        public string Partner
        {
            get => GetString(_Partner);
            set => SetString(_Partner, value);
        }

        public string Client
        {
            get => GetString(_Client);
            set => SetString(_Client, value);
        }

        public string DestinationName
        {
            get => GetString(_DestinationName);
            set => SetString(_DestinationName, value);
        }

        public string SystemNumber
        {
            get => GetString(_SystemNumber);
            set => SetString(_SystemNumber, value);
        }

        public string SystemID
        {
            get => GetString(_SystemID);
            set => SetString(_SystemID, value);
        }

        public string Policy
        {
            get => GetString(_Policy);
            set => SetString(_Policy, value);
        }

        public string IsOnPremise
        {
            get => GetString(_IsOnPremise);
            set => SetString(_IsOnPremise, value);
        }

        public string Server
        {
            get => GetString(_Server);
            set => SetString(_Server, value);
        }

        /// <summary>
        /// Alias of User: both properties read and write the same key, so setting one changes the
        /// other.
        /// </summary>
        public string UserId
        {
            get => GetString(_User);
            set => SetString(_User, value);
        }

        public string Password
        {
            get => GetString(_PasswordProp);
            set => SetString(_PasswordProp, value);
        }

        /// <summary>
        /// propName is always one of the non-empty constants above, so the value branch runs;
        /// Convert.ToString turns a null value into an empty string and any other object into its
        /// text.
        /// </summary>
        private void SetString(string propName, object value)
        {
            this[propName] = !string.IsNullOrEmpty(propName) ? Convert.ToString(value) : string.Empty;
        }

        #endregion Properties

        #region Constructors

        public SapConnectionStringBuilder()
        {
        }

        /// <summary>
        /// Setting ConnectionString parses the text into keys, so a malformed string throws here.
        /// </summary>
        public SapConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// ContainsKey is checked first so that an absent key yields an empty string; the base
        /// builder matches keys without regard to case.
        /// </summary>
        public string GetString(string propName)
        {
            if (!ContainsKey(propName))
            {
                return string.Empty;
            }

            return Convert.ToString(this[propName]);
        }

        #endregion Methods
    }
}
