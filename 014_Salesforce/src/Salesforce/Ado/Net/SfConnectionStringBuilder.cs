/*
 * Maps named connection-string keys to typed properties on top of DbConnectionStringBuilder. Every
 * value is stored as text through SetString and read back through GetString, which yields an empty
 * string for a missing key; the typed getters for booleans and the timeout turn that empty string
 * into false or 0. SfConnection builds one from its ConnectionString on each Open and RefreshToken
 * to read credentials, host choice and flags.
 */
using System.Data.Common;
using System;

namespace Salesforce.Ado.Net
{
    public class SfConnectionStringBuilder : DbConnectionStringBuilder
    {
        /// <summary>
        /// These key names form the connection-string syntax, e.g.
        /// UserId=a;Password=b;UseSandbox=true; renaming one breaks existing strings.
        /// </summary>
        const string _WebProxyProp = "WebProxy";
        const string _WebProxyUserIdProp = "WebProxyUserId";
        const string _WebProxyPasswordProp = "WebProxyPassword";
        const string _UserIdProp = "UserId";
        const string _PasswordProp = "Password";
        const string _SecurityTokenProp = "SecurityToken";
        const string _UseSandboxProp = "UseSandbox";
        const string _RetrieveDeletedProp = "RetrieveDeleted";
        const string _ConnectionTimeoutProp = "ConnectionTimeout";
        /// <summary>
        /// Stored under its own key, separate from ConnectionTimeout.
        /// </summary>
        const string _ResetCacheProp = "ResetCache";
        const string _LoginUrlProp = "LoginUrl";

        public SfConnectionStringBuilder()
        {
        }

        /// <summary>
        /// Assigning ConnectionString parses it into keys, so a malformed string throws here.
        /// </summary>
        public SfConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string WebProxy
        {
            get { 
                return GetString(_WebProxyProp); 
            }
            set { 
                SetString(_WebProxyProp, value); 
            }
        }

        public string WebProxyUserId
        {
            get { 
                return GetString(_WebProxyUserIdProp); 
            }
            set { 
                SetString(_WebProxyUserIdProp, value); 
            }
        }

        public string WebProxyPassword
        {
            get { 
                return GetString(_WebProxyPasswordProp); 
            }
            set { 
                SetString(_WebProxyPasswordProp, value); 
            }
        }

        public string UserId
        {
            get { 
                return GetString(_UserIdProp); 
            }
            set { 
                SetString(_UserIdProp, value); 
            }
        }

        public string Password
        {
            get { 
                return GetString(_PasswordProp); 
            }
            set { 
                SetString(_PasswordProp, value); 
            }
        }

        public string SecurityToken
        {
            get { 
                return GetString(_SecurityTokenProp); 
            }
            set { 
                SetString(_SecurityTokenProp, value); 
            }
        }

        /// <summary>
        /// A missing key returns an empty string, which reads as false.
        /// </summary>
        public bool UseSandbox
        {
            get { 
                string value = GetString(_UseSandboxProp);
                // Convert.ToBoolean accepts only true or false, in any letter case; other text
                // such as yes or 1 throws FormatException.
                return !string.IsNullOrEmpty(value) && Convert.ToBoolean(value); 
            }
            set { 
                SetString(_UseSandboxProp, value); 
            }
        }

        /// <summary>
        /// Kept as raw text; SfConnection treats only the exact value YES as on.
        /// </summary>
        public string RetrieveDeleted
        {
            get { 
                return GetString(_RetrieveDeletedProp); 
            }
            set { 
                SetString(_RetrieveDeletedProp, value); 
            }
        }

        public int ConnectionTimeout
        {
            get
            {
                string value = GetString(_ConnectionTimeoutProp);
                // Missing or empty gives 0; non-numeric text throws FormatException.
                return string.IsNullOrEmpty(value) ? 0 : Convert.ToInt32(value);
            }
            set
            {
                SetString(_ConnectionTimeoutProp, value);
            }
        }

        /// <summary>
        /// Reads its own value, independent of the ConnectionTimeout value.
        /// </summary>
        public bool ResetCache
        {
            get { 
                string value = GetString(_ResetCacheProp);
                return !string.IsNullOrEmpty(value) && Convert.ToBoolean(value); 
            }
            set { 
                SetString(_ResetCacheProp, value); 
            }
        }

        /// <summary>
        /// Sign-in host (scheme and authority) used instead of the production and sandbox login
        /// hosts when set.
        /// </summary>
        public string LoginUrl
        {
            get { 
                return GetString(_LoginUrlProp); 
            }
            set { 
                SetString(_LoginUrlProp, value); 
            }
        }


        /// <summary>
        /// Writes value as text, and a null value becomes an empty string through Convert.ToString.
        /// The empty-string branch runs only for an empty key name, which none of the properties
        /// pass.
        /// </summary>
        void SetString(string propName, object value)
        {
            if (!string.IsNullOrEmpty(propName))
            {
                this[propName] = Convert.ToString(value);
                return;
            }

            this[propName] = string.Empty;
        }

        /// <summary>
        /// Key lookup in DbConnectionStringBuilder ignores case, so userid and UserId read the same
        /// value.
        /// </summary>
        public string GetString(string propName)
        {
            if (ContainsKey(propName))
            {
                return Convert.ToString(this[propName]);
            }

            return string.Empty;
        }
    }
}
