/*
 * Carries client, tenant and endpoint settings for an identity configuration, and Validate checks
 * that the required ones are filled in.
 */
namespace Selmerel.DataContracts
{
    public class EntraIdConfig
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string TenantId { get;set; }
        public string RedirectUrl { get; set; } = "";
        public string Issuer { get; set; } = "";
        public string Audience { get; set; } = "";
        public string Authority { get; set; } = "";
        public string SubscriptionId { get; set; } = "";
        public string OrganizationName { get; set; } = "";
        public string TenantProjectId { get; set; } = "";
        public string TenantUrl { get; set; } = "";
        public string TenantName { get;set; }="";
        public  string[] Scopes { get; set; }= [];
        /// <summary>
        /// Checks ClientId, ClientSecret, TenantId, RedirectUrl, Issuer, Audience, Authority and
        /// TenantUrl in that order. It throws ArgumentNullException naming the first one that is
        /// null, empty or whitespace. SubscriptionId, OrganizationName, TenantProjectId, TenantName
        /// and Scopes are never checked. A fresh instance fails on ClientId, because the first
        /// three default to null and the rest to empty strings.
        /// </summary>
        public void Validate()
        {
            if (string.IsNullOrWhiteSpace(ClientId))
            {
                throw new ArgumentNullException(nameof(ClientId));
            }
            if (string.IsNullOrWhiteSpace(ClientSecret))
            {
                throw new ArgumentNullException(nameof(ClientSecret));
            }
            if (string.IsNullOrWhiteSpace(TenantId))
            {
                throw new ArgumentNullException(nameof(TenantId));
            }
            if (string.IsNullOrWhiteSpace(RedirectUrl))
            {
                throw new ArgumentNullException(nameof(RedirectUrl));
            }
            if (string.IsNullOrWhiteSpace(Issuer))
            {
                throw new ArgumentNullException(nameof(Issuer));
            }
            if (string.IsNullOrWhiteSpace(Audience))
            {
                throw new ArgumentNullException(nameof(Audience));
            }
            if (string.IsNullOrWhiteSpace(Authority))
            {
                throw new ArgumentNullException(nameof(Authority));
            }
            if(string.IsNullOrWhiteSpace(TenantUrl))
            {
                throw new ArgumentNullException(nameof(TenantUrl));
            }
        }
    }
}
