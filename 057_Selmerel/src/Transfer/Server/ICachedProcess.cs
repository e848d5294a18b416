/*
 * Internal disposable process cache entry exposing ids, last use time, status and a parameter key,
 * with methods to reset, validate, initialise and reinitialise it.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

internal interface ICachedProcess:IDisposable
{
    Guid Id { get; set; }

    Guid FirstRequestId { get; }

    DateTime LastUsedAt { get; }

    JobStatus Status { get; }

    string ParamsKey { get; }
    void UpdateLastUsedTime();
    void Reset();
    void ValidateProcessState();
    void Initialize();
    void Reinitialize();
    string GetCacheKey();
}
