using Selmerel.Core;

namespace Selmerel.DataContracts.AI
{
    /// <summary>
    /// Interface for services that interact with large language models.
    /// Provides a unified abstraction layer for different LLM cloud providers.
    /// </summary>
    public interface ILLMService:
                                ILLMCompletionService,
                                ILLMChatCompletionService,
                                ILLMThreadService,
                                ILLMFileService,
                                ILLMFineTuningService
    {
        /// <summary>
        /// Gets information about the current LLM provider
        /// </summary>
        string ProviderName { get; }

        /// <summary>
        /// Determines if a specific feature is available with the current provider and model
        /// </summary>
        /// <param name="feature">The feature to check</param>
        /// <returns>True if the feature is available and supported</returns>
        bool IsFeatureSupported(LLMFeature feature);

        /// <summary>
        /// Gets a list of available models from the provider
        /// </summary>
        /// <param name="connection">The LLM connection to use for this request</param>
        /// <param name="token">Cancellation token</param>
        /// <returns>List of available model identifiers</returns>
        Task<List<LLMModelInfo>> GetAvailableModelsAsync(ILLMConnection connection, CancellationToken token);

        /// <summary>
        /// Sets the default model to use for subsequent requests
        /// </summary>
        /// <param name="modelId">The model identifier to set as default</param>
        void SetDefaultModel(string modelId);
    }
    
    
}

namespace Selmerel.DataContracts.AI
{
    /// <summary>
    /// Features that might be available through an LLM service
    /// </summary>
    public enum LLMFeature
    {
        /// <summary>
        /// Capabilities that callers check with IsFeatureSupported before using them.
        /// </summary>
        TextCompletion,

        ChatCompletion,

        Embeddings,

        ImageGeneration,

        AudioTranscription,

        FineTuning,

        FileUpload,

        Moderation,

        Threads,

        Runs,

        MessageBatchProcessing,
        /// <summary>
        /// LLM Tools
        /// </summary>
        Tools
    }
}
