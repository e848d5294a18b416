using System;

namespace Selmerel.Core;

/// <summary>
/// Represents the configuration information for a vector database, including the provider type,
/// authentication details, and index information.
/// </summary>
[Serializable]
public class VectorDatabaseInfo : IVerifiable
{
    /// <summary>
    /// Gets or sets the provider type for the vector database.
    /// </summary>
    /// <remarks>
    /// The provider type determines which vector database service the application connects to.
    /// The default provider is <see cref="VectorDbProviderType.Pinecone"/>.
    /// </remarks>
    [Parameterize(13)]
    public VectorDbProviderType ProviderType { get; set; } = VectorDbProviderType.Pinecone;

    /// <summary>
    /// Gets or sets the authentication details for the vector database.
    /// </summary>
    /// <remarks>
    /// This property stores the necessary authentication credentials, such as API keys or OAuth tokens,
    /// required to access the vector database service. The credentials are used to authenticate requests
    /// made to the vector database provider.
    /// </remarks>
    [Parameterize(16)]
    public WebAuthentication VectorDbAuthentication { get; set; } = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="VectorDatabaseInfo"/> class.
    /// </summary>
    public VectorDatabaseInfo()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="VectorDatabaseInfo"/> class using the provided vector database information.
    /// </summary>
    /// <param name="vectorDbInfo">The vector database info object containing the configuration for the vector database.</param>
    public VectorDatabaseInfo(VectorDatabaseInfo vectorDbInfo)
    {
        // This copies the values, but the authentication object is shared with the source rather
        // than cloned.
        ProviderType = vectorDbInfo.ProviderType;
        VectorDbAuthentication = vectorDbInfo.VectorDbAuthentication;
        IndexName = vectorDbInfo.IndexName;
        // The Enviroment property name is spelled this way; renaming it would change the parameter
        // and serialized names.
        Enviroment = vectorDbInfo.Enviroment;
    }

    /// <summary>
    /// Gets or sets the name of the vector database index.
    /// </summary>
    [Parameterize(18)]
    public string IndexName { get; set; }

    /// <summary>
    /// Gets or sets the environment configuration for the vector database.
    /// </summary>
    [Parameterize(21)]
    public string Enviroment { get; set; }

    /// <summary>
    /// Verification does nothing, so the vector database authentication is not checked, unlike the
    /// embedding settings.
    /// </summary>
    public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null) {}
}
