/*
 * Registers the OpenAI client library's service so that it talks to Together AI. Its options point
 * at the Together base domain, the API key comes from cluster config or a server-side vault value,
 * and a typed HttpClient is added for IOpenAIService.
 */
using Microsoft.Extensions.DependencyInjection;
using Betalgo.Ranul.OpenAI;
using OpenAI.GPT3.Extensions;
using Betalgo.Ranul.OpenAI.Managers;
using Microsoft.Extensions.Configuration;
using System;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Betalgo.Ranul.OpenAI.Interfaces;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer
{
    public static class TogetherAiServiceCollectionExtensions
    {
        public static IHttpClientBuilder AddTogetherAIService(this IServiceCollection services,Action<OpenAIOptions>? setupAction = null)
        {
            // This callback runs when the options are first built, with IConfiguration resolved
            // from the container.
            services.AddOptions<OpenAIOptions>().Configure<IConfiguration>((options,configuration)=>
            {
                // The endpoint is set before the caller's setup action, so a setup action can
                // override it.
                options.BaseDomain = "https://api.together.xyz/";
                setupAction?.Invoke(options);
            });

            // The key is fetched once, when this method runs, not each time the options are built.
            var apiKey = GetApiKeys();

            // Options callbacks run in registration order, so this one runs after the setup action
            // and fills the key only when that action left it empty.
            services.Configure<OpenAIOptions>(options =>
            {
                if (string.IsNullOrEmpty(options.ApiKey))
                    options.ApiKey = apiKey;
            });

            return services.AddHttpClient<IOpenAIService, OpenAIService>();
        }

        /// <summary>
        /// Prefers the cluster's TogetherAIApiKey and otherwise falls back to the vault value,
        /// which may be null.
        /// </summary>
        private static string GetApiKeys()
        {
            var apiConfig = KeyVaultHelper.GetApiConfigFromCluster();

            if (!string.IsNullOrEmpty(apiConfig?.TogetherAIApiKey))
                return apiConfig.TogetherAIApiKey;

            return GetKeyVaultSecrets();
        }

        private static AppConfig GetAppConfig(IConfiguration configuration)
        {
            return configuration.GetSection("AppConfig").Get<AppConfig>() ?? throw new InvalidOperationException("AppConfig is missing from configuration.");
        }


        private static string? GetKeyVaultSecrets()
        {
            // Outside a server context no key is returned, so ApiKey stays unset unless
            // setupAction provides one.
            if (!JaldaLinContext.IsServer)
                return null;

            return GetSecretForServer();
        }

        private static string? GetSecretForServer()
        {
            var togetherApiKeyName = AzureVaultContext.TogetherKeyName;
            var togetherApiKey = AzureVaultContext.TogetherKey;

            return togetherApiKey;
        }
    }
}
