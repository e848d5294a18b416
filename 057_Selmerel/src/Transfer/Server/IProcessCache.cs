using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

/// <summary>
/// A cache of processes kept ready for reuse by later requests, oldest first, dropped when they
/// expire or the cache overflows.
/// </summary>
internal interface IProcessCache<TCachedProcess, TRequest> : IDisposable
{
    /// <summary>
    /// The number of processes in the cache.
    /// </summary>
    long Count { get; }

    /// <summary>
    /// Adds a process after it has served the request.
    /// </summary>
    void Add(TCachedProcess process, TRequest request);

    /// <summary>
    /// Takes the process cached for the request out of the cache; null when there is none.
    /// </summary>
    TCachedProcess GetOrDefault(TRequest request);

    /// <summary>
    /// Removes the processes whose cache key is the identifier.
    /// </summary>
    void Clear(string identifier);

    /// <summary>
    /// Removes and disposes the processes that have expired.
    /// </summary>
    void RemoveExpired();
}

/// <summary>
/// The cache of endpoint processes.
/// </summary>
internal interface IProcessCache : IProcessCache<CachedProcessEndpoint, IEndpointRequest>
{
    /// <summary>
    /// Removes the processes cached for the endpoint.
    /// </summary>
    void ClearEndpoint(string endPoint);
}
