using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Microsoft.Extensions.DependencyInjection;

namespace Selmerel.Transfer.AIFeatures
{
    public static class AnthropicServiceCollectionExtensions
    {
        /// <summary>
        /// Registers AnthropicOptions and a typed HttpClient for IAnthropicAiService.
        /// </summary>
        public static IHttpClientBuilder AddAnthropicAIService(this IServiceCollection services, Action<AnthropicOptions> setupAction = null)
        {
            if (setupAction is not null)
            {
                services.AddOptions<AnthropicOptions>()
                .Configure(setupAction);
            }
            else
            {
                services.AddOptions<AnthropicOptions>();
            }
            // The key is read once, at registration, not each time options are resolved.
            var key = GetApiKeys();

            // Options configure actions run in registration order, so this ApiKey replaces any key
            // set by setupAction, even when it is null.
            services.Configure<AnthropicOptions>(options =>
            {
                options.ApiKey = key;
            });

            return services.AddHttpClient<IAnthropicAiService, AnthropicAIService>();
        }

        /// <summary>
        /// Gets the Api key from the cluster's API configuration;
        /// if not found falls back to Key Vault secrets.
        /// </summary>
        /// <returns>API Key as string</returns>
        private static string GetApiKeys()
        {
            var apiConfig = KeyVaultHelper.GetApiConfigFromCluster();

            // An empty cluster key counts as missing.
            if (!string.IsNullOrEmpty(apiConfig?.AnthropicAIApiKey))
                return apiConfig.AnthropicAIApiKey;

            return GetKeyVaultSecrets();
        }

        /// <summary>
        /// Gets the API key from azure Key Vault when running on the server
        /// </summary>
        /// <returns>string api key</returns>
        private static string GetKeyVaultSecrets()
        {
            // Off the server there is no vault lookup and the key stays null.
            if (!JaldaLinContext.IsServer)
                return null;

            return GetSecretForServer();
        }

        /// <summary>
        /// Gets API key from the azure vault context
        /// </summary>
        /// <returns>API key as string</returns>
        private static string GetSecretForServer()
        {
            var key = AzureVaultContext.AnthropicKeyName;
             var val = AzureVaultContext.AnthropicKey;
            return val;
        }
    }
}
