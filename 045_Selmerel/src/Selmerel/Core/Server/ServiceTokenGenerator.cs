/*
 * Picks a token provider by deployment context and returns its token synchronously.
 */
namespace Selmerel.Core.Server
{
    public static class ServiceTokenGenerator
    {
        public static string GenerateToken()
        {
            IServiceTokenProvider provider;

            // Use Azure provider if running as Azure-hosted Server
            if (JaldaLinContext.UseAzureAuthForTenant && JaldaLinContext.ProductType != ProductType.ClientLite
                                      && JaldaLinContext.IsCloudDeployment && JaldaLinContext.IsServer)
            {
                // Only reached when all four checks hold; otherwise the JWT generator is used.
                provider = AzureTokenProviderAccessor.GetProvider();
            }
            else
            {
                provider = new JwtServiceTokenGenerator();
            }

            // Waits on the async result so callers get a plain string.
            return provider.GenerateServiceTokenAsync().GetAwaiter().GetResult();
        }
    }
}
