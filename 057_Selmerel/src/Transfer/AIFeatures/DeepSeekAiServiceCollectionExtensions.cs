/*
 * Registers an OpenAI-compatible client aimed at the DeepSeek endpoint. The API key comes from the
 * decrypted DeepSeek vault secret, or from the vault context's OpenAI key when no such secret
 * exists. The DeepSeekAIServiceOptions configuration section is then bound over these options, and
 * IOpenAIService is registered as a typed HttpClient.
 */
using System;
using System.Linq;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Transfer.Server;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Betalgo.Ranul.OpenAI;
using Betalgo.Ranul.OpenAI.Interfaces;
using Betalgo.Ranul.OpenAI.Managers;

namespace Selmerel.Transfer.AIFeatures
{
    public static class DeepSeekAiServiceCollectionExtensions
    {
        public static IHttpClientBuilder AddDeepSeekAIService(this IServiceCollection services, Action<OpenAIOptions> setupAction = null)
        {        
            var vaultSecret = AiServiceVaultSecrets.GetVaultSecret(Selmerel.DataContracts.AiServiceType.DeepSeek);
            // A null vault secret selects AzureVaultContext.OpenAiKey. Otherwise the secret's Key
            // is decrypted through KeyVaultHelper.
            var key = vaultSecret != null ? KeyVaultHelper.Decrypt(vaultSecret?.Key) : AzureVaultContext.OpenAiKey;
            
            services.AddOptions<OpenAIOptions>()
            .Configure(options =>
           {
               options.BaseDomain = "https://api.deepseek.com/";
               options.ApiKey = key;
           });

            // A temporary provider is built only to read IConfiguration, and GetRequiredService
            // throws if IConfiguration has not been registered before this call.
            ServiceProvider serviceProvider = services.BuildServiceProvider();

            // Retrieve the IConfiguration service from the container
            IConfiguration configuration = serviceProvider.GetRequiredService<IConfiguration>();

            // Bound after the delegate above, so settings in "DeepSeekAIServiceOptions" override
            // BaseDomain and ApiKey wherever the section sets them.
            services.Configure<OpenAIOptions>(configuration.GetSection("DeepSeekAIServiceOptions"));
            // OpenAIService is registered as the typed HttpClient behind IOpenAIService, and the
            // builder is returned for further client setup.
            return services.AddHttpClient<IOpenAIService, OpenAIService>();
        }
    }
}
