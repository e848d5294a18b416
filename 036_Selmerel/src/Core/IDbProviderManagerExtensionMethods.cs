/*
 * Filters the manager's provider infos by a capability flag or by provider type, and returns the
 * matching provider types in the order GetProviderInfos gives them. Duplicates are kept.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Core;

public static class IDbProviderManagerExtensionMethods
{
    public static DataProviderType[] GetRepositoryDbProviders(this IDbProviderManager manager)
    {
        return manager.GetProviderInfos().Where(item => item.SupportsRepository).Select(item => item.ProviderType)
            .ToArray();
    }

    /// <summary>
    /// Matches PostgreSql only, so Pinecone, which IsVectorSupport accepts, is not returned here.
    /// </summary>
    public static DataProviderType[] GetVectorDbProviders(this IDbProviderManager manager)
    {
        return manager.GetProviderInfos().Where(item => item.ProviderType == DataProviderType.PostgreSql)
            .Select(item => item.ProviderType).ToArray();
    }

    public static List<DataProviderType> GetDestinationDbProviders(this IDbProviderManager manager)
    {
        return manager.GetProviderInfos().Where(item => item.SupportsDestination).Select(item => item.ProviderType)
            .ToList();
    }

    public static List<DataProviderType> GetSequenceDbProviders(this IDbProviderManager manager)
    {
        return manager.GetProviderInfos().Where(item => item.SupportsSequence).Select(item => item.ProviderType)
            .ToList();
    }
}
