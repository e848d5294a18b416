using System;
using System.Linq;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Transfer.Server;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OpenAI.GPT3;
using OpenAI.GPT3.Interfaces;
using OpenAI.GPT3.Managers;

namespace Selmerel.Transfer.AIFeatures
{
    public static class DeepSeekAiServiceCollectionExtensions
    {
        public static IHttpClientBuilder AddDeepSeekAIService(this IServiceCollection services, Action<OpenAiOptions> setupAction = null)
        {        
            // A stored DeepSeek secret, when present, is decrypted before use.
            var vaultSecret = AiServiceVaultSecrets.GetVaultSecret(Selmerel.DataContracts.AiServiceType.DeepSeek);
            var key = vaultSecret != null ? KeyVaultHelper.Decrypt(vaultSecret?.Key) : AzureVaultContext.OpenAiKey;
            
            services.AddOptions<OpenAiOptions>()
            .Configure(options =>
           {
               options.ProviderType = ProviderType.DeepSeek;
               options.ApiKey = key;
           });

            ServiceProvider serviceProvider = services.BuildServiceProvider();

            // Retrieve the IConfiguration service from the container
            IConfiguration configuration = serviceProvider.GetRequiredService<IConfiguration>();

            // Bound after the delegate above, so settings in "DeepSeekAIServiceOptions" override
            // ProviderType and ApiKey wherever the section sets them.
            services.Configure<OpenAiOptions>(configuration.GetSection("DeepSeekAIServiceOptions"));
            return services.AddHttpClient<IOpenAIService, OpenAIService>();
        }
    }
}
