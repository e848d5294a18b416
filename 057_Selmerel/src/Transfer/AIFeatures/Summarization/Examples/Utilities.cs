namespace Selmerel.Transfer.AiFeatures.Summarization.Examples;

public record EmbeddedChunk : ChunkResult
{
    public required float[] Embedding { get; init; }
}

/// <summary>
/// Azure OpenAI embedding provider implementation.
/// </summary>
public class AzureOpenAIEmbeddingProvider : IEmbeddingProvider
{
    public async Task<float[]> GetEmbeddingAsync(string text)
    {
        await Task.Delay(10); // Simulate API call
        // Returns a zero vector of 1536 dimensions after a short delay; no service is contacted.
        return new float[1536];
    }
}
