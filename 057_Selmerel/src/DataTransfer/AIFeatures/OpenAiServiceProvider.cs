using Selmerel.DataContracts;
using Microsoft.Extensions.DependencyInjection;
using OpenAI.GPT3.Extensions;
using OpenAI.GPT3.Interfaces;
using OpenAI.GPT3.ObjectModels;
using static OpenAI.GPT3.ObjectModels.Models;

namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Registers the OpenAI client; skipDefaultAuth lets credentials be supplied per request instead of
/// from configuration.
/// </summary>
internal class OpenAiServiceProvider : IAiServiceProvider
{
    public IHttpClientBuilder AddService(ServiceCollection services, bool skipDefaultAuth)
    {
        return services.AddOpenAIService(options =>
        {
            options.SkipDefaultAuth = skipDefaultAuth;
        });
    }

    /// <summary>
    /// Defaults applied to shared options: 1500 tokens and the library's GPT-4o-mini constant.
    /// </summary>
    public void ConfigureOptions(AiSdkOptions options)
    {
        options.MaxTokens = 1500;
        options.Model = Gpt_4_0_mini; // Default model
    }

    public object ResolveSdk(IServiceProvider serviceProvider)
    {
        return serviceProvider.GetRequiredService<IOpenAIService>();
    }
}
