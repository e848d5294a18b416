/*
 * Returns the ICacheService for a given CacheType. The in-memory and Redis services are resolved
 * from the service provider. The file service is built fresh on every call, over the directory
 * passed to the constructor.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace Selmerel.DataContracts;

public class CacheServiceFactory(IServiceProvider serviceProvider, string fileCacheDirectory)
{
    private readonly IServiceProvider _serviceProvider = serviceProvider;
    private readonly string _fileCacheDirectory = fileCacheDirectory;

    public ICacheService GetCacheService(CacheType cacheType)
    {
        // GetService returns null for a type that isn't registered, so the InMemory and Redis
        // cases can give null. Any enum value not listed here throws ArgumentException.
        return cacheType switch
        {
            CacheType.InMemory => _serviceProvider.GetService<InMemoryCacheService>(),
            CacheType.File => new FileCacheService(_fileCacheDirectory),
            CacheType.Redis => _serviceProvider.GetService<RedisCacheService>(),

            _ => throw new ArgumentException("Invalid cache type", nameof(cacheType)),
        };
    }
}
