namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Interface defining AI embedding operations
/// </summary>
public interface IAiEmbeddingService
{
    /// <summary>
    /// Gets embeddings for the provided input text
    /// </summary>
    /// <param name="input">Array of strings to get embeddings for</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Task containing array of embedding vectors as doubles</returns>
    Task<double[]> GetEmbeddingsAsync(string[] input, CancellationToken token);
}
