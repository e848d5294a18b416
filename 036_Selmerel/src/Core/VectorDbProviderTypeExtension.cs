using System;

namespace Selmerel.Core;

/// <summary>
/// Defines extension methods for <see cref="VectorDbProviderType"/>.
/// Provides additional functionality related to vector database provider types.
/// </summary>
public static class VectorDbProviderTypeExtension
{
    /// <summary>
    /// Gets the provider group a given <see cref="VectorDbProviderType"/> provider type.
    /// </summary>
    /// <param name="providerType">The enum type of the provider.</param>
    /// <returns>An enum of <see cref="VectorDbProviderGroup"/> group.</returns>
    /// <exception cref="NotSupportedException">
    /// Thrown when the provide type is not supported by any of the groups.
    /// </exception>
    public static VectorDbProviderGroup GetProviderGroup(this VectorDbProviderType providerType)
    {
        // Only these two providers map to a group; any other enum value throws, so a newly added
        // provider must also be given a group here.
        return providerType switch
        {
            VectorDbProviderType.Pinecone => VectorDbProviderGroup.Vector,
            VectorDbProviderType.PostgreSql => VectorDbProviderGroup.Sql,

            _ => throw new NotSupportedException(string.Format("Provider {0} not supported", providerType))
        };
    }
}
