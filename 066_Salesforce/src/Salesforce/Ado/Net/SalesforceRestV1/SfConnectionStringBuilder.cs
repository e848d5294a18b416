/*
 * Exposes typed properties over DbConnectionStringBuilder keys for the login, proxy, sandbox,
 * deleted-record and timeout settings, storing every value as a string. A missing key reads as an
 * empty string, and the boolean and integer properties convert the text on each read.
 */
using System;
using System.Data.Common;

namespace Salesforce.Ado.Net.SalesforceRestV1
{
    public class SfConnectionStringBuilder : DbConnectionStringBuilder
    {
        /// <summary>
        /// These are the key names used in the connection string. The base builder matches keys
        /// without regard to letter case.
        /// </summary>
        private const string _WebProxyProp = "WebProxy";
        private const string _WebProxyUserIdProp = "WebProxyUserId";
        private const string _WebProxyPasswordProp = "WebProxyPassword";
        private const string _UserIdProp = "UserId";
        private const string _PasswordProp = "Password";
        private const string _SecurityTokenProp = "SecurityToken";
        private const string _UseSandboxProp = "UseSandbox";
        private const string _RetrieveDeletedProp = "RetrieveDeleted";
        private const string _ConnectionTimeoutProp = "ConnectionTimeout";

        public SfConnectionStringBuilder()
        {
        }

        public SfConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string WebProxy
        {
            get { return GetString(_WebProxyProp); }
            set { SetString(_WebProxyProp, value); }
        }

        public string WebProxyUserId
        {
            get { return GetString(_WebProxyUserIdProp); }
            set { SetString(_WebProxyUserIdProp, value); }
        }

        public string WebProxyPassword
        {
            get { return GetString(_WebProxyPasswordProp); }
            set { SetString(_WebProxyPasswordProp, value); }
        }

        public string UserId
        {
            get { return GetString(_UserIdProp); }
            set { SetString(_UserIdProp, value); }
        }

        public string Password
        {
            get { return GetString(_PasswordProp); }
            set { SetString(_PasswordProp, value); }
        }

        public string SecurityToken
        {
            get { return GetString(_SecurityTokenProp); }
            set { SetString(_SecurityTokenProp, value); }
        }

        /// <summary>
        /// Any non-empty value other than true or false, in any letter case, makes
        /// Convert.ToBoolean throw FormatException when the property is read.
        /// </summary>
        public bool UseSandbox
        {
            // A missing UseSandbox key reads as an empty string, which counts as false.
            get { return !string.IsNullOrEmpty(GetString(_UseSandboxProp)) && Convert.ToBoolean(GetString(_UseSandboxProp)); }
            set { SetString(_UseSandboxProp, value); }
        }

        /// <summary>
        /// Kept as free text. SfConnection compares it with YES itself.
        /// </summary>
        public string RetrieveDeleted
        {
            get { return GetString(_RetrieveDeletedProp); }
            set { SetString(_RetrieveDeletedProp, value); }
        }

        /// <summary>
        /// A value such as 30 reads as 30. A non-numeric or out-of-range value throws
        /// FormatException or OverflowException on read.
        /// </summary>
        public int ConnectionTimeout
        {
            // A missing ConnectionTimeout key reads as an empty string, which counts as 0.
            get { return string.IsNullOrEmpty(GetString(_ConnectionTimeoutProp)) ? 0 : Convert.ToInt32(GetString(_ConnectionTimeoutProp)); }
            set { SetString(_ConnectionTimeoutProp, value); }
        }

        /// <summary>
        /// Values pass through Convert.ToString, so true is stored as True and null as an empty
        /// string.
        /// </summary>
        private void SetString(String propName, Object value)
        {
            if (!string.IsNullOrEmpty(propName))
            {
                this[propName] = Convert.ToString(value);
            }
            else
            {
                this[propName] = string.Empty;
            }
        }

        /// <summary>
        /// Returns an empty string rather than null for an absent key. The UseSandbox and
        /// ConnectionTimeout getters depend on this.
        /// </summary>
        public String GetString(String propName)
        {
            if (ContainsKey(propName))
            {
                return Convert.ToString(this[propName]);
            }
            return string.Empty;
        }
    }
}
