namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Enumeration representing different AI features that may be supported by an AI provider
/// </summary>
public enum AiFeature
{
    /// <summary>
    /// Capabilities a provider may support; check a feature before using the matching option.
    /// </summary>
    ChatCompletion,
    Streaming,
    Embeddings,
    FunctionCalling,
    JsonMode,
    LogProbabilities,
    Temperature,
    TopP,
    MaxTokens,
    Stop,
    PresencePenalty,
    FrequencyPenalty,
    Threads,
    Assistants
}
