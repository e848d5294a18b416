/*
 * Typed wrapper over DbConnectionStringBuilder's key/value store for the Salesforce settings that
 * SfConnection reads. Every property stores its value as text under a fixed key through SetString
 * and reads it back through GetString, which returns an empty string for an absent key. The
 * numeric and boolean getters convert that text on each read. AdditionalConnectionString copies
 * only the cache refresh interval and concurrency mode from a semicolon-separated string.
 */
using System;
using System.Data.Common;
using Selmerel.Core;

namespace Salesforce.Ado.Net.Legacy
{
    public class SfConnectionStringBuilder : DbConnectionStringBuilder
    {
        /// <summary>
        /// Key names as stored in the builder; the base DbConnectionStringBuilder matches keys
        /// ignoring case.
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
        private const string _ConcurrencyMode = "ConcurrencyMode";
        private const string _CacheRefreshInterval = "CacheRefreshInterval";

        public SfConnectionStringBuilder()
        {
        }

        /// <summary>
        /// Parsing is done by the base ConnectionString setter, which throws ArgumentException on a
        /// malformed string.
        /// </summary>
        public SfConnectionStringBuilder(string connectionString)
        {
            this.ConnectionString = connectionString;
        }

        public string WebProxy
        {
            get { return GetString(_WebProxyProp); }
            set { this.SetString(_WebProxyProp, value); }
        }

        public string WebProxyUserId
        {
            get { return GetString(_WebProxyUserIdProp); }
            set { this.SetString(_WebProxyUserIdProp, value); }
        }

        public string WebProxyPassword
        {
            get { return GetString(_WebProxyPasswordProp); }
            set { this.SetString(_WebProxyPasswordProp, value); }
        }

        public string UserId
        {
            get { return GetString(_UserIdProp); }
            set { this.SetString(_UserIdProp, value); }
        }

        public string Password
        {
            get { return GetString(_PasswordProp); }
            set { this.SetString(_PasswordProp, value); }
        }

        public string SecurityToken
        {
            get { return GetString(_SecurityTokenProp); }
            set { this.SetString(_SecurityTokenProp, value); }
        }

        public bool UseSandbox
        {
            // Convert.ToBoolean accepts only "True" or "False", in any case. An unset key reads as
            // an empty string, which counts as false.
            get { return !string.IsNullOrEmpty(GetString(_UseSandboxProp)) && Convert.ToBoolean(GetString(_UseSandboxProp)); }
            // Stored through Convert.ToString as "True" or "False", the text the getter reads
            // back.
            set { this.SetString(_UseSandboxProp, value); }
        }

        /// <summary>
        /// Kept as raw text; SfConnection treats only "YES" as true.
        /// </summary>
        public string RetrieveDeleted
        {
            get { return GetString(_RetrieveDeletedProp); }
            set { this.SetString(_RetrieveDeletedProp, value); }
        }

        public int ConnectionTimeout
        {
            // Value in seconds. An unset key reads as an empty string, which counts as 0.
            get { return string.IsNullOrEmpty(GetString(_ConnectionTimeoutProp)) ? 0 : Convert.ToInt32(GetString(_ConnectionTimeoutProp)); }
            // Text that is not an integer throws FormatException when read.
            set { this.SetString(_ConnectionTimeoutProp, value); }
        }

        public string ConcurrencyMode
        {
            get { return GetString(_ConcurrencyMode); }
            set { this.SetString(_ConcurrencyMode, value); }
        }

        public int CacheRefreshInterval
        {
            // Empty or whitespace-only text counts as 0, meaning cached descriptions never expire.
            // The value is in seconds.
            get { return Convert.ToInt32(string.IsNullOrWhiteSpace(GetString(_CacheRefreshInterval)) ? "0" : GetString(_CacheRefreshInterval)); }
            set { this.SetString(_CacheRefreshInterval, value); }
        }

        /// <summary>
        /// Write-only. The value is split on ';', and each segment's key is compared ignoring case
        /// and surrounding spaces, so " cacherefreshinterval = 60" stores "60". Any other key is
        /// ignored, and null is ignored too.
        /// </summary>
        public string AdditionalConnectionString
        {
            set
            {
                if (value == null) return;
                var props = value.Split(new char[] { ';' });
                foreach (var prop in props)
                {
                    if (prop.GetLeftOf('=').ToLower().Trim() == _CacheRefreshInterval.ToLower())
                    {
                        this.SetString(_CacheRefreshInterval, prop.GetRightOf('=').Trim());
                    }

                    if (prop.GetLeftOf('=').ToLower().Trim() == _ConcurrencyMode.ToLower())
                    {
                        this.SetString(_ConcurrencyMode, prop.GetRightOf('=').Trim());
                    }
                }

            }
        }

        /// <summary>
        /// Convert.ToString turns null into an empty string and a bool into "True" or "False", so
        /// every stored value is text.
        /// </summary>
        private void SetString(string propName, object value)
        {
            if (!String.IsNullOrEmpty(propName))
            {
                this[propName] = Convert.ToString(value);
            }
            else
            {
                this[propName] = string.Empty;
            }
        }

        /// <summary>
        /// Never returns null for an absent key; an empty string stands for "unset" in every
        /// getter.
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
