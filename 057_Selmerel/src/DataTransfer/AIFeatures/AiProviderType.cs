namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Enumeration representing different AI service providers
/// </summary>
public enum AiProviderType
{
    /// <summary>
    /// Providers accepted by InitializeProvider, which takes the name as a string.
    /// </summary>
    OpenAi,
    Anthropic,
    LlamaAi,
    TogetherAi,
    DeepSeek,
    Gemini
}
