/*
 * Registers an OpenAI-compatible client pointed at the Gemini base domain, with ApiVersion set to
 * "openai". The GeminiAIServiceOptions configuration section is then bound over these defaults. No
 * API key is set in this method.
 */
using System;
using System.Linq;
using Selmerel.DataTransfer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Betalgo.Ranul.OpenAI;
using Betalgo.Ranul.OpenAI.Interfaces;
using Betalgo.Ranul.OpenAI.Managers;

namespace Selmerel.Transfer.AIFeatures
{
    public static class GeminiAiServiceCollectionExtensions
    {
        public static IHttpClientBuilder AddGeminiAIService(this IServiceCollection services, Action<OpenAIOptions> setupAction = null)
        {    
            services.AddOptions<OpenAIOptions>()
            .Configure(options =>
           {
               options.BaseDomain = "https://generativelanguage.googleapis.com/v1beta/";
               options.ApiVersion = "openai";
             
           });

            // A temporary provider is built only to read IConfiguration, and GetRequiredService
            // throws if IConfiguration has not been registered before this call.
            ServiceProvider serviceProvider = services.BuildServiceProvider();

            // Retrieve the IConfiguration service from the container
            IConfiguration configuration = serviceProvider.GetRequiredService<IConfiguration>();

            // Applied after the BaseDomain delegate, so a value in "GeminiAIServiceOptions"
            // overrides it.
            services.Configure<OpenAIOptions>(configuration.GetSection("GeminiAIServiceOptions"));
            // OpenAIService is registered as the typed HttpClient behind IOpenAIService, and the
            // builder is returned.
            return services.AddHttpClient<IOpenAIService, OpenAIService>();
        }
    }
}
