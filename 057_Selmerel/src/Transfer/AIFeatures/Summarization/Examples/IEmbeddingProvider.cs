using System.Threading.Tasks;

namespace Selmerel.Transfer.AiFeatures.Summarization.Examples;

/// <summary>
/// Interface for embedding providers to implement concrete embedding functionality for semantic chunking
/// </summary>
public interface IEmbeddingProvider
{
    /// <summary>
    /// Get embedding vector for the given text
    /// </summary>
    Task<float[]> GetEmbeddingAsync(string text);
}
