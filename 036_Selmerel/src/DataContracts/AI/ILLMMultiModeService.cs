namespace Selmerel.DataContracts.AI;

/// <summary>
/// Embeddings, image generation and audio transcription.
/// </summary>
public interface ILLMMultiModeService
{
    /// <summary>
    /// Generates embeddings for a given input
    /// </summary>
    /// <param name="input">The text to embed</param>
    /// <param name="connection">Connection to establish link with LLM</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <param name="options">Additional options for the request</param>
    /// <returns>Vector embeddings as double array</returns>
    Task<double[]> CreateEmbeddingAsync(string input, ILLMConnection connection, CancellationToken cancellationToken, AiSdkOptions options);

    /// <summary>
    ///  Generates embeddings for multiple texts.
    /// </summary>
    /// <param name="input">The list of text inputs to embed</param>
    /// <param name="connection">Connection required to establish link with LLM</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <param name="options">Additional options for the request</param>
    /// <returns>Vector embeddings as double array</returns>
    Task<double[]> CreateEmbeddingAsync(string[] input, ILLMConnection connection, CancellationToken cancellationToken, AiSdkOptions options);

    /// <summary>
    /// Generates images from a text prompt
    /// </summary>
    /// <param name="prompt">Text description of the desired image</param>
    /// <param name="connection">Connection required to establish link with LLM</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <param name="options">Additional options for the request</param>
    /// <returns>Collection of generated images</returns>
    Task<List<byte[]>> GenerateImageAsync(string prompt, ILLMConnection connection, CancellationToken cancellationToken, AiSdkOptions options);

    /// <summary>
    /// Transcribes audio to text
    /// </summary>
    /// <param name="audioData">Audio file data</param>
    /// <param name="prompt">Prompt for the transcription</param>
    /// <param name="connection">Connection required to establish link with LLM</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <param name="options">Additional options for the request</param>
    /// <returns>Transcribed text</returns>
    Task<string> TranscribeAudioAsync(byte[] audioData, string prompt, ILLMConnection connection, CancellationToken cancellationToken, AiSdkOptions options);
}
