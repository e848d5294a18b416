/*
 * Maps a provider name to a new instance of the matching AI service provider. The match is exact
 * and case-sensitive, and each call builds a fresh object.
 */
using System;
using Selmerel.DataTransfer.AIFeatures;

public class AIServiceProviderFactory
{
    public static IAiServiceProvider Create(string providerType)
    {
        // Any string outside the six listed names, including null, falls to the discard arm and
        // throws ArgumentException naming providerType.
        IAiServiceProvider provider = providerType switch
        {
            "OpenAi" => new OpenAiServiceProvider(),
            "Anthropic" => new AnthropicServiceProvider(),
            "LlamaApi" => new LlamaServiceProvider(),
            "TogetherAi" => new TogetherAiServiceProvider(),
            "DeepSeek" => new DeepSeekServiceProvider(),
            "Gemini" => new GeminiServiceProvider(),
            _ => throw new ArgumentException("Invalid provider type", nameof(providerType))
        };
        
        return provider;
    }
}
