/*
 * Builds the URLs at which published endpoints are reached. The static members derive an HTTPS
 * base from the current server's host and port plus a tenant name. GetHostUrl then appends the
 * publishing or plot route. For a server profile that is an API service agent with both a service
 * name and an endpoint base URL set, it builds the agent URL from those instead.
 */
using System;

namespace Selmerel.Core
{
    public class EndpointBaseUrl
    {
        private const string Https = "HTTPS://";
        /// <summary>
        /// Used when neither the current server URI nor the general connect properties supply a
        /// port.
        /// </summary>
        private const int DefaultPort = 9264;

        private ServerProfile Profile;

        public EndpointBaseUrl()
        {
        }

        public EndpointBaseUrl(ServerProfile serverProfile, string serverName)
        {
            Profile = serverProfile;
        }

        private AgentProperties ServiceProperties => Profile.PublishingProperties.AgentProperties;

        public static string ServerNameWithoutTenantWithoutPort => GetHostName();

        public static string ServerBaseUrl => GetServerBaseUrl(TenantContext.TenantName ?? "default");

        public static string ServerNameWithoutTenant => GetHostName() + ":" + GetPort();

        public static string ServerBaseUrlWithoutTenant => Https + GetHostName() + ":" + GetPort();

        public static string GetServerBaseUrl(string tenantName)
        {
            return $"{Https}{GetHostName()}:{GetPort()}/{tenantName}";
        }

        private static string GetHostName()
        {
            var machineName = Environment.MachineName;
            var hostName = JaldaLinContext.Client?.Servers?.Current?.Name;

            if (!string.IsNullOrWhiteSpace(hostName))
            {
                // A non-blank name must be an absolute URI, or the Uri constructor throws; only
                // its host part is kept.
                hostName = new Uri(hostName).Host;
            }

            return hostName ?? machineName;
        }

        private static string GetPort()
        {
            var defaultPort = DefaultPort.ToString();
            var port = JaldaLinContext.Client?.Servers?.Current?.ServerUri;

            if (!string.IsNullOrWhiteSpace(port))
            {
                // Uri.Port gives the scheme's default port when the URI has no explicit one, for
                // example 443 for an https URI.
                port = new Uri(port).Port.ToString();
            }

            var connectPort = JaldaLinContext.ServerConnectPropertiesGeneral?.Port;
            port ??= connectPort?.ToString();

            return port ?? defaultPort;
        }

        public string GetHostUrl(bool isAsync = false, bool isPlot = false)
        {
            // ServiceProperties is read only after this check, because it dereferences Profile.
            var isServiceAgent = Profile != null && Profile.ComponentTypes.Contains(ServerComponentTypes.APIServiceAgent);

            if (isServiceAgent
                && !string.IsNullOrWhiteSpace(ServiceProperties.ServiceName)
                && !string.IsNullOrWhiteSpace(ServiceProperties.EndpointBaseUrl))
            {
                return GetAgentUrl(isAsync);
            }

            return GetBaseUrl(isAsync, isPlot);
        }

        private string GetBaseUrl(bool isAsync, bool isPlot)
        {
            return RestApiHelper.JoinPath(false, new[] { ServerBaseUrl, GetRoute(isAsync, isPlot) });
        }

        private string GetAgentUrl(bool isAsync)
        {
            // The agent URL puts the service name after the route and ignores isPlot.
            return RestApiHelper.JoinPath(false, new[] { ServiceProperties.EndpointBaseUrl, GetRoute(isAsync), ServiceProperties.ServiceName });
        }

        private static string GetRoute(bool isAsync, bool isPlot = false)
        {
            // isPlot takes precedence over isAsync.
            if (isPlot)
            {
                return "/api/plots";
            }

            return isAsync ? "/api/publishingAsync" : "/api/publishing";
        }
    }
}
