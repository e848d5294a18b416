/*
 * Maps the configured provider type to a provider: Pinecone gives a PineconeDbProvider2 built from
 * the same connection info and options, and any other type throws NotImplementedException.
 */
using Selmerel.Core;

namespace Selmerel.VectorDb
{
    public static class VectorDbProviderFactory
    {
        public static IVectorDbProvider2 CreateVectorProvider(RestApiConnectInfo connectInfo, VectorDbOptions options)
        {
            return options.ProviderType switch
            {
                VectorDbProviderType.Pinecone => new PineconeDbProvider2(connectInfo, options),
                _ => throw new System.NotImplementedException(),
            };
        }
    }
}
