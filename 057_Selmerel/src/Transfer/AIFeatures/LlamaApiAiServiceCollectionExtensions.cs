using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Betalgo.Ranul.OpenAI;
using Betalgo.Ranul.OpenAI.Interfaces;
using Betalgo.Ranul.OpenAI.Managers;

namespace Selmerel.Transfer.AIFeatures
{
    public static class LlamaApiAiServiceCollectionExtensions
    {
        public static IHttpClientBuilder AddLlamaAIService(this IServiceCollection services, Action<OpenAIOptions> setupAction = null)
        {
            // setupAction runs after BaseDomain is set, so it can change the endpoint; the
            // delegate runs when options are first resolved.
            services.AddOptions<OpenAIOptions>()
            .Configure<IConfiguration>((options, configuration) =>
           {
               options.BaseDomain = "https://api.llama.com/compat/";

               if(setupAction != null)
               setupAction(options);
           });

            // The key is read once, at registration, not each time options are resolved.
            var key = GetApiKeys();

            // Registered after the block above, so it sets ApiKey only where setupAction left none.
            services.Configure<OpenAIOptions>(options =>
            {
                if (string.IsNullOrEmpty(options.ApiKey))
                    options.ApiKey = key;
            });

            return services.AddHttpClient<IOpenAIService, OpenAIService>();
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
            if (!string.IsNullOrEmpty(apiConfig?.LlamaAIApiKey))
                return apiConfig.LlamaAIApiKey;

            return GetKeyVaultSecrets();
        }

        /// <summary>
        /// Gets the API key from azure Key Vault when running on the server
        /// </summary>
        /// <returns>string api key</returns>
        private static string GetKeyVaultSecrets()
        {
            // Off the server there is no vault lookup and the key stays null.
            if(!JaldaLinContext.IsServer) 
                return null;

            return GetSecretForServer();
        }

        /// <summary>
        /// Gets API key from the azure vault context
        /// </summary>
        /// <returns>API key as string</returns>
        private static string GetSecretForServer()
        {
            var key = AzureVaultContext.LlamaKeyName;
            var val = AzureVaultContext.LlamaKey;
            return val;
        }
    }
}
