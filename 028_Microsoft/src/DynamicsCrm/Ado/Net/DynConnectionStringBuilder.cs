using Selmerel.Core;

namespace DynamicsCrm.Ado.Net
{
    /// <summary>
    /// Dynamics CRM connection string: the organization's server, the client credentials or
    /// OAuth tokens, and the device and online partner settings.
    /// </summary>
    public class DynConnectionStringBuilder : DbConnectionStringBuilderBase
    {
        /// <summary>
        /// Key names inside the connection string. Changing them breaks connection strings that
        /// have been saved.
        /// </summary>
        private const string _ClientID = "ClientID";
        private const string _ClientSecret = "ClientSecret";
        private const string _Policy = "Policy";
        private const string _Partner = "Partner";
        private const string _Protocol = "Protocol";
        private const string _FriendlyName = "FriendlyName";
        private const string _DeviceId = "DeviceId";
        private const string _Server = "Server";
        private const string _IsOnPremise = "IsOnPremise";
        private const string _AuthenticationProviderType = "AuthenticationProviderType";
        private const string _AccessToken = "AccessToken";
        private const string _RefreshToken = "RefreshToken";
        private const string _ExpiresIn = "ExpiresIn";

        public string ClientID
        {
            get => GetString(_ClientID);
            set => SetString(_ClientID, value);
        }

        public string ClientSecret
        {
            get => GetString(_ClientSecret);
            set => SetString(_ClientSecret, value);
        }

        public string Policy
        {
            get => GetString(_Policy);
            set => SetString(_Policy, value);
        }

        public string Partner
        {
            get => GetString(_Partner);
            set => SetString(_Partner, value);
        }

        public string Protocol
        {
            get => GetString(_Protocol);
            set => SetString(_Protocol, value);
        }

        public string FriendlyName
        {
            get => GetString(_FriendlyName);
            set => SetString(_FriendlyName, value);
        }

        public string DeviceId
        {
            get => GetString(_DeviceId);
            set => SetString(_DeviceId, value);
        }

        public string Server
        {
            get => GetString(_Server);
            set => SetString(_Server, value);
        }

        /// <summary>
        /// Held as the text of a boolean ("True" or "False").
        /// </summary>
        public string IsOnPremise
        {
            get => GetString(_IsOnPremise);
            set => SetString(_IsOnPremise, value);
        }

        public string AuthenticationProviderType
        {
            get => GetString(_AuthenticationProviderType);
            set => SetString(_AuthenticationProviderType, value);
        }

        public string AccessToken
        {
            get => GetString(_AccessToken);
            set => SetString(_AccessToken, value);
        }

        public string RefreshToken
        {
            get => GetString(_RefreshToken);
            set => SetString(_RefreshToken, value);
        }

        /// <summary>
        /// The access token's expiry time, as text.
        /// </summary>
        public string ExpiresIn
        {
            get => GetString(_ExpiresIn);
            set => SetString(_ExpiresIn, value);
        }
    }
}
