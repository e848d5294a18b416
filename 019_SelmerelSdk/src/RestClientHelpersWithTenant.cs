/*
 * Builds tenant-scoped request URLs by putting the active tenant name between the service and base
 * paths. On the server the name comes from TenantContext, and on a client from
 * JaldaLinContext.Client. If the name is blank, an exception is thrown before any request is
 * built.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Sdk
{
    public class RestClientHelpersWithTenant : RestClientHelpers
    {
        public RestClientHelpersWithTenant(string serviceUri, string baseUri, int timeout = 100, HttpClient httpClient = null) :
            base(serviceUri, baseUri, timeout, httpClient)
        {
        }

        protected override string BuildUrl(string url)
        {
            var tenantName = TenantContext.TenantName;
            if (!JaldaLinContext.IsServer)
            {
                tenantName = JaldaLinContext.Client.TenantName;
            }

            if (string.IsNullOrWhiteSpace(tenantName))
            {
                throw new ActiveTenantRequiredException(Localization.Localizable.Messages.ConnectingToAnActiveServerIsRequired.Text);
            }

            var baseUrl = $"{ServiceUri}/{tenantName}/{BaseUri}/{url}";
            return baseUrl;
        }
    }
}
