/*
 * Registers the Gemini client, sets a 1500-token gemini-2.0-flash default, and hands back the
 * IOpenAIService as the SDK object.
 */
using Microsoft.Extensions.DependencyInjection;
using Selmerel.Transfer.AIFeatures;
using OpenAI.GPT3.Extensions;
using Betalgo.Ranul.OpenAI.Interfaces;
using Betalgo.Ranul.OpenAI.ObjectModels;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.AIFeatures;

public class GeminiServiceProvider : IAiServiceProvider
{
    public IHttpClientBuilder AddService(ServiceCollection services, bool SkipDefault)
    {
        return services.AddGeminiAIService(options => options.ValidateApiOptions = !SkipDefault);
    }

    public void ConfigureOptions(AiSdkOptions options)
    {
        options.MaxTokens = 1500;
        options.Model = "gemini-2.0-flash"; 
    }

    /// <summary>
    /// Resolved as IOpenAIService, so callers use the same OpenAI-style interface as the other
    /// compatible providers.
    /// </summary>
    public object ResolveSdk(IServiceProvider serviceProvider)
    {
        return serviceProvider.GetRequiredService<IOpenAIService>();
    }
}
