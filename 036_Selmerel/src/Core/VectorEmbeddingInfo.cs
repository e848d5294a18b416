using System;

namespace Selmerel.Core;

/// <summary>
/// Represents embedding information for a vector database, including the name of the vector database,
/// the model name, and the embedding model dimension.
/// </summary>
[Serializable]
public class VectorEmbeddingInfo : IVerifiable
{
    /// <summary>
    /// Gets or sets the embedding provider type used for generating vector embeddings.
    /// </summary>
    /// <remarks>
    /// The <c>EmbeddingProviderType</c> specifies the service or method used to create embeddings for input data.
    /// The default provider is <see cref="EmbeddingProviderType.OpenAI"/>.
    /// </remarks>
    [Parameterize(18)]
    public EmbeddingProviderType EmbeddingProviderType { get; set; } = EmbeddingProviderType.OpenAI;

    /// <summary>
    /// Gets or sets the WebAuthentication object required for accessing the embedding service.
    /// </summary>
    [Parameterize(19)]
    public WebAuthentication EmbeddingAuthentication { get; set; } = new();

    /// <summary>
    /// Gets or sets the model name used for embedding generation.
    /// </summary>
    [Parameterize(20)]
    public string EmbeddingModelName { get; set; }

    /// <summary>
    /// Gets or sets the dimensionality of the embedding vectors.
    /// </summary>
    [Parameterize(21)]
    public int EmbeddingModelDimension { get; set; }

    /// <summary>
    /// Gets or sets the batch size for processing vector embeddings.
    /// Default value is 500.
    /// </summary>
    [Parameterize(22)]
    public int EmbeddingBatchSize { get; set; } = 500; // Set with default value

    /// <summary>
    /// Initializes a new instance of the <see cref="VectorEmbeddingInfo"/> class.
    /// </summary>
    public VectorEmbeddingInfo()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="VectorEmbeddingInfo"/> class with the specified vector embedding info.
    /// </summary>
    /// <param name="vectorDbInfo">The vector embedding info object containing the configuration for the embedding model.</param>
    /// <remarks>
    /// This constructor copies the values from the specified vector embedding info object
    /// to initialize the provider type, embedding authentication, embedding model name, and
    /// embedding model dimensions of the current instance.
    /// </remarks>
    public VectorEmbeddingInfo(VectorEmbeddingInfo vectorDbInfo)
    {
        // EmbeddingBatchSize is not copied, so a copy goes back to the default of 500.
        EmbeddingProviderType = vectorDbInfo.EmbeddingProviderType;
        // The authentication instance is shared with the source, so a change made through either
        // object is seen by both.
        EmbeddingAuthentication = vectorDbInfo.EmbeddingAuthentication;
        EmbeddingModelName = vectorDbInfo.EmbeddingModelName;
        EmbeddingModelDimension = vectorDbInfo.EmbeddingModelDimension;
    }

    /// <inheritdoc/>
    public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        // Verification is delegated to the authentication object, and it throws if that property
        // was set to null.
        EmbeddingAuthentication.Verify(context, contextIndex, contextType);
    }
}
