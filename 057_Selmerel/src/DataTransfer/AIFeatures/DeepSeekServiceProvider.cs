/*
 * Registers the DeepSeek client through the OpenAI-compatible service, defaults to the
 * deepseek-chat model with 1500 max tokens, and resolves the SDK as IOpenAIService.
 */
using Selmerel.DataContracts;
using Microsoft.Extensions.DependencyInjection;
using Selmerel.Transfer.AIFeatures;
using OpenAI.GPT3.Extensions;
using Betalgo.Ranul.OpenAI.Interfaces;
using Betalgo.Ranul.OpenAI.ObjectModels;

namespace Selmerel.DataTransfer.AIFeatures;

public class DeepSeekServiceProvider : IAiServiceProvider
{
    public IHttpClientBuilder AddService(ServiceCollection services, bool SkipDefault)
    {
        // When SkipDefault is true, API option validation is turned off.
        return services.AddDeepSeekAIService(options => options.ValidateApiOptions = !SkipDefault);
    }

    public void ConfigureOptions(AiSdkOptions options)
    {
        options.MaxTokens = 1500;
        options.Model = "deepseek-chat";
    }

    public object ResolveSdk(IServiceProvider serviceProvider)
    {
        return serviceProvider.GetRequiredService<IOpenAIService>();
    }
}
