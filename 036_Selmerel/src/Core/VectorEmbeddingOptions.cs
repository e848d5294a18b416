using Newtonsoft.Json;

namespace Selmerel.Core;

/// <summary>
/// Represents configuration options for generating vector embeddings using an embedding provider.
/// </summary>
public class VectorEmbeddingOptions : IVerifiable
{
    /// <summary>
    /// Gets or sets the name of the API connection object used to connect to the embedding generation service.
    /// </summary>
    [Parameterize(33, ValueType = ParameterValueType.WebServiceConnectionName)]
    public string ConnectionName { get; set; }
    
    /// <inheritdoc/>
    public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null) {}
    
    /// <summary>
    /// Gets or sets the type of embedding provider to be used.
    /// </summary>
    [Parameterize(35)]
    public EmbeddingProviderType EmbeddingProviderType { get; set; } = EmbeddingProviderType.OpenAI;
    

    /// <summary>
    /// Gets or sets the model name to use with the embedding service.
    /// </summary>
    [Parameterize(36)]
    public string EmbeddingModelName { get; set; } = "text-embedding-ada-002";

    /// <summary>
    /// Gets or sets the timeout in seconds for embedding API requests.
    /// </summary>
    [Parameterize(41)]
    public int EmbeddingRequestTimeoutSeconds { get; set; } = 60;

    /// <summary>
    /// Gets or sets the maximum number of concurrent embedding requests.
    /// </summary>
    [Parameterize(48)]
    public int EmbeddingMaxParallelRequests { get; set; } = 8; // Default to 8 parallel requests
}
