using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Server;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Oql;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;
using Polly;
using StackExchange.Redis;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Represents a task completion source for a job, including metadata such as the tenant name, job ID,
/// and creation timestamp. This class provides functionality for tracking and managing asynchronous job completion.
/// </summary>
public record JobTaskCompletionSource(
    string TenantName,
    long JobId,
    DateTime Created,
    TaskCompletionSource<bool> TaskCompletionSource)
{
    /// <summary>
    /// An entry counts as expired once more than 60 minutes have passed since Created, e.g. created
    /// at 10:00 UTC it expires after 11:00 UTC.
    /// </summary>
    public bool IsExpired => DateTime.UtcNow > Created.AddMinutes(60);
}

/// <summary>
/// Represents a thread-safe, expandable list of JobTaskCompletionSource instances.
/// </summary>
/// <remarks>The JobTaskCompletionSourceList class extends List<JobTaskCompletionSource> to provide
/// thread-safe methods for adding, removing, and matching JobTaskCompletionSource objects. All add, remove, and
/// matching operations are synchronized to ensure consistency in multi-threaded environments. This class is suitable
/// for scenarios where multiple threads need to manage a shared collection of job task completion sources without
/// explicitly handling synchronization.</remarks>
public class JobTaskCompletionSourceList : List<JobTaskCompletionSource>
{
    /// <summary>
    /// Guards only the Add, Remove and RemoveAll overloads declared here; inherited List members
    /// such as enumeration and indexing take no lock.
    /// </summary>
    private readonly object _sync = new();

    public void Add(string tenantName, long jobId, TaskCompletionSource<bool> tcs)
    {
        var item = new JobTaskCompletionSource(tenantName, jobId, DateTime.UtcNow, tcs);

        lock (_sync)
        {
            Add(item);
        }
    }

    /// <summary>
    /// Removes only the first entry matching both tenant and job ID, so a duplicate registration
    /// leaves the later entries in the list.
    /// </summary>
    public void Remove(string tenantName, long jobId)
    {
        lock (_sync)
        {
            var item = this.FirstOrDefault(x =>
                x.TenantName == tenantName &&
                x.JobId == jobId);

            if (item != null)
            {
                Remove(item);
            }
        }
    }

    /// <summary>
    /// Hides List.RemoveAll so callers holding this type, for example when pruning expired entries,
    /// remove under the same lock as Add and Remove.
    /// </summary>
    public new int RemoveAll(Predicate<JobTaskCompletionSource> match)
    {
        lock (_sync)
        {
            return base.RemoveAll(match);
        }
    }
}

public class RedisJobCacheService
{
    private readonly IConnectionMultiplexer _redis;

    public RedisJobCacheService(ICacheService cache)
    {
        // Only a Redis-backed cache exposes the connection multiplexer that the Lua scripts and
        // keys below depend on.
        if (cache is not RedisCacheService redisCacheService)
        {
            throw new InvalidOperationException(
                "TenantJobConcurrencyLimiter requires RedisCacheService");
        }

        _redis = redisCacheService.GetConnectionMultiplexer();
    }


    public async Task SetWorker(JobId key, string workerName)
    {
        var db = _redis.GetDatabase();

        // The braces form a Redis Cluster hash tag, so only the job ID text decides the slot.
        var hashKey = $"worker:{{{key.ToString()}}}"; // hash tag keeps all keys in same slot
        await db.StringSetAsync(hashKey, workerName);
    }

    public async Task<string> GetWorker(JobId key)
    {
        var db = _redis.GetDatabase();

        var hashKey = $"worker:{{{key.ToString()}}}"; // hash tag keeps all keys in same slot
        var workerName = await db.StringGetAsync(hashKey);

        // A missing key yields a null RedisValue, which converts to a null string.
        return workerName;
    }

    public async Task RemoveWorker(JobId key)
    {
        var db = _redis.GetDatabase();

        var hashKey = $"worker:{{{key.ToString()}}}"; // hash tag keeps all keys in same slot
        await db.KeyDeleteAsync(hashKey);
    }


    public async Task<bool> TryAcquireJobSlotAsync(string key, long jobId, int maxLimit)
    {
        var db = _redis.GetDatabase();
        // Counter and job set share the same hash tag, so both land in one cluster slot, which a
        // multi-key script requires.
        var counterKey = $"counter:{{{key}}}";
        var jobSetKey = $"jobset:{{{key}}}";

        // The check, increment and add run as one atomic script, so concurrent callers can't both
        // take the last slot. A job already in the set returns 1 without counting again, so
        // redelivering a message doesn't use a second slot. With maxLimit 3 and a counter of 3, a
        // new job is refused.
        const string script = """
                                  local jobId = ARGV[1]
                                  local max = tonumber(ARGV[2])

                                  if redis.call('SISMEMBER', KEYS[2], jobId) == 1 then
                                      return 1 -- already tracked, redelivery
                                  end

                                  local current = tonumber(redis.call('GET', KEYS[1]) or '0')
                                  if current >= max then
                                      return 0 -- over limit
                                  end

                                  redis.call('INCR', KEYS[1])
                                  redis.call('SADD', KEYS[2], jobId)
                                  return 1
                              """;

        var result = await db.ScriptEvaluateAsync(
            script,
            [counterKey, jobSetKey],
            [jobId.ToString(), maxLimit]);

        return (int)result == 1;
    }

    public async Task ReleaseJobSlotAsync(string key, long jobId)
    {
        var db = _redis.GetDatabase();
        var counterKey = $"counter:{{{key}}}";
        var jobSetKey = $"jobset:{{{key}}}";

        // The counter is decremented only when the job was in the set, so releasing twice or
        // releasing an unknown job can't push the count below the number of tracked jobs.
        const string script = """
                                  if redis.call('SISMEMBER', KEYS[2], ARGV[1]) == 1 then
                                      redis.call('SREM', KEYS[2], ARGV[1])
                                      redis.call('DECR', KEYS[1])
                                  end
                              """;

        await db.ScriptEvaluateAsync(script, [counterKey, jobSetKey], [jobId.ToString()]);
    }
}
