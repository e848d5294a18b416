using System;
using System.Linq;
using Selmerel.DataTransfer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OpenAI.GPT3;
using OpenAI.GPT3.Interfaces;
using OpenAI.GPT3.Managers;

namespace Selmerel.Transfer.AIFeatures
{
    public static class GeminiAiServiceCollectionExtensions
    {
        public static IHttpClientBuilder AddGeminiAIService(this IServiceCollection services, Action<OpenAiOptions> setupAction = null)
        {    
            // This method sets no ApiKey; only the bound section below can supply one.
            services.AddOptions<OpenAiOptions>()
            .Configure(options =>
           {
               options.ProviderType = ProviderType.Gemini;
             
           });

            ServiceProvider serviceProvider = services.BuildServiceProvider();

            // Retrieve the IConfiguration service from the container
            IConfiguration configuration = serviceProvider.GetRequiredService<IConfiguration>();

            // Applied after the ProviderType delegate, so a value in "GeminiAIServiceOptions"
            // overrides it.
            services.Configure<OpenAiOptions>(configuration.GetSection("GeminiAIServiceOptions"));
            return services.AddHttpClient<IOpenAIService, OpenAIService>();
        }
    }
}
