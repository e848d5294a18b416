/*
 * Builds LlmClient instances from the named LLM configurations that LLMConfigurationProvider
 * returns. A configuration whose Name matches supplies the provider and model. A missing, blank or
 * unparsable value falls back to the caller's default. The options object is created once and
 * given to both the processor and the client, and each options object carries the token of the
 * factory's shared CancellationTokenSource.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.AIFeatures;
using Selmerel.Transfer.PromptBuilder;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Betalgo.Ranul.OpenAI.Interfaces;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;

namespace Selmerel.Transfer.AiAgent;

public class LlmClientFactory
{
    /// <summary>
    /// Every client created here gets this source's Token, so cancelling the source cancels work on
    /// all of them.
    /// </summary>
    private readonly CancellationTokenSource _cancellationTokenSource;
    public LlmClientFactory(CancellationTokenSource cancellationTokenSource)
    {
        _cancellationTokenSource = cancellationTokenSource;
    }

    public LlmClient CreateClient(string name,  AiProviderType defaultProvider = AiProviderType.OpenAi, string defaultModel = "gpt-4o", double temperature = 0.3, ResponseFormat responseFormat = default)
    {
        var config = GetLlmConfiguration(name);
        var selectedProvider = ParseProvider(config?.SelectedProvider, defaultProvider);
        var selectedModel = ResolveModel(config?.SelectedModel, defaultModel);
        var options = CreateOptions(selectedModel, temperature, responseFormat);
        var processor = AiProcessorFactory.Create(selectedProvider, options);
        return new LlmClient(name, processor, options);
    }

    /// <summary>
    /// Here the model always falls back to gpt-4o and no response format is set. UpdateParameters
    /// then overwrites temperature, MaxTokens, TopP and Timeout from llmModel.Parameters.
    /// </summary>
    public LlmClient CreateClient(LlmModel llmModel, AiProviderType defaultProvider = AiProviderType.OpenAi)
    { 
        var config = GetLlmConfiguration(llmModel.Name);      
        var selectedProvider = ParseProvider(config?.SelectedProvider, defaultProvider);
        var selectedModel = ResolveModel(config?.SelectedModel, "gpt-4o");
        var options = CreateOptions(selectedModel, llmModel.Parameters.Temperature);
        var processor = AiProcessorFactory.Create(selectedProvider, options);

        var settings = new LlmClient(llmModel.Name, processor, options);
        settings.UpdateParameters(llmModel.Parameters);

        return settings;
    }

    private LlmConfiguration? GetLlmConfiguration(string name)
    {
        var configs = LLMConfigurationProvider.GetLLMConfigurations();

        // Names are compared with ordinal equality, so matching is case-sensitive; with no match
        // the result is null and the defaults apply.
        return configs.FirstOrDefault(x => x.Name == name);
    }

    private AiProviderType ParseProvider(string? providerText, AiProviderType fallback)
    {
        if (string.IsNullOrWhiteSpace(providerText))
            return fallback;

        // Enum.TryParse without ignoreCase is case-sensitive, so "OpenAi" parses but "openai"
        // falls back.
        return Enum.TryParse<AiProviderType>(providerText, out var provider)
            ? provider
            : fallback;
    }

    private string ResolveModel(string? configModel, string fallback)
    {
        return string.IsNullOrWhiteSpace(configModel) ? fallback : configModel;
    }

    /// <summary>
    /// TopP is 1 and MaxTokens is 4096 unless UpdateParameters changes them later; a null
    /// responseFormat leaves AiResponseFormat null.
    /// </summary>
    private AiSdkOptions CreateOptions(string model, double temperature, ResponseFormat responseFormat = null)
    {
        return new AiSdkOptions
        {
            Temperature = temperature,
            CancellationToken = _cancellationTokenSource.Token,
            Model = model,
            TopP = 1,
            MaxTokens = 4096,
            IsEndpoint = false,
            AiResponseFormat = responseFormat?.ToAiResponseFormat()
        };          
    }
}
