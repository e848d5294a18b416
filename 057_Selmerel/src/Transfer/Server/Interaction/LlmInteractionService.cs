/*
 * Stores and reads chat interaction records, with a cache of recent messages per session in front
 * of the database. Writes go to a bulk writer kept per tenant in a static store, and
 * AddInteraction also keeps the session's cached list current, newest first and capped at 100. The
 * read methods start from that cached list when a session id is given, top it up with a database
 * query ordered newest first, and return records oldest first. CreateFilter builds the shared
 * where clause, and the lazy properties create the caches and persister on first use.
 */
using Selmerel.DataTransfer.MemoryManagement;
using Selmerel.Transfer.Server.Repository;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer.Server.Interaction;

public class LlmInteractionService
{
    /// <summary>
    /// The static backing field makes this per-tenant writer store shared by every service
    /// instance; entries use a 30-minute window.
    /// </summary>
    private SlidingWindowCache<string, LlmInteractionBulkWriter> interactionWriterStore =>
        _interactionWriterStore ??=
            new SlidingWindowCache<string, LlmInteractionBulkWriter>(TimeSpan.FromMinutes(30));

    private LlmInteractionPersister interactionPersister => _interactionPersister ??=
        new LlmInteractionPersister(_dbInfo, addUpdateDtTmToWhere: true);

    /// <summary>
    /// Returns the current tenant's writer, creating one with capacity 5000, batch size 500 and a
    /// 20000 ms flush interval when none is stored; a reused writer is first pointed at this
    /// instance's persister.
    /// </summary>
    private LlmInteractionBulkWriter interactionWriter
    {
        get
        {
            if (interactionWriterStore.TryGet(TenantContext.TenantName, out var existingWriter))
            {
                existingWriter.UpdatePersister(interactionPersister);
                return existingWriter;
            }

            var writer = new LlmInteractionBulkWriter(_host, interactionPersister, 5000, 500, 20000);
            interactionWriterStore.Set(TenantContext.TenantName, writer);
            return writer;
        }
    }

    /// <summary>
    /// Static and keyed only by session id, so one session cache is shared by all instances; each
    /// list holds that session's interactions newest first.
    /// </summary>
    private static SlidingWindowCache<Guid, List<LlmInteraction>> interactionCache =>
        _interactionCache ??=
            new SlidingWindowCache<Guid, List<LlmInteraction>>(TimeSpan.FromMinutes(5),
                TimeSpan.FromMinutes(2));

    private static SlidingWindowCache<string, LlmInteractionBulkWriter> _interactionWriterStore;

    private LlmInteractionPersister _interactionPersister;
    private readonly IServerComponentHost _host;
    private readonly DatabaseInfo _dbInfo;
    private static SlidingWindowCache<Guid, List<LlmInteraction>> _interactionCache;

    public LlmInteractionService(IServerComponentHost host)
    {
        _host = host;
        // The host must implement IHasVectorDb: otherwise the as cast yields null and reading
        // VectorRepo throws.
        _dbInfo = (host as IHasVectorDb).VectorRepo.DbInfo;
    }

    public async Task<Response<LlmInteraction>> AddInteraction(LlmInteraction interaction)
    {
        try
        {
            await interactionWriter.WriteAsync(interaction);

            // Update cache
            if (interactionCache.TryGet(interaction.SessionId, out var cachedInteractions))
            {
                // Lists are newest first, so the new record goes to index 0 and trimming from
                // index 100 drops the oldest. With 100 cached, the insert makes 101 and
                // RemoveRange(100, 1) removes the last one.
                cachedInteractions.Insert(0, interaction);

                // Keep cache size manageable
                if (cachedInteractions.Count > 100)
                {
                    cachedInteractions.RemoveRange(100, cachedInteractions.Count - 100);
                }

                interactionCache.Set(interaction.SessionId, cachedInteractions);
            }
            else
            {
                // Build cache for future queries with this session
                using var connection = _dbInfo.CreateAndOpenConnection();
                // On a cache miss the session's newest 100 rows are loaded, since CreateFilter
                // orders by Timestamp descending, and the new record is put in front to seed the
                // cache.
                var filter = CreateFilter(sessionId: interaction.SessionId, maxItems: 100);
                var recent = await Task.Run(() => interactionPersister.Query(filter, connection).ToList());
                recent.Insert(0, interaction);
                interactionCache.Set(interaction.SessionId, recent);
            }

            return new Response<LlmInteraction>
            {
                HttpCode = HttpResponseCode.AOk,
                Result = interaction
            };
        }
        catch (Exception ex)
        {
            // Any failure from the writer or the query becomes a GeneralServerError response
            // rather than an exception.
            return new Response<LlmInteraction>
            {
                HttpCode = HttpResponseCode.GeneralServerError,
                ErrorInfo = new ErrorInfo($"Error saving new interaction: {ex.Message}")
            };
        }
    }

    public async Task<Response<IEnumerable<LlmInteraction>>> GetRecentInteractions(
        int count, string userId = null, string agentId = null, Guid? sessionId = null, string nodeName = null,
        bool includeToolCalls = true)
    {
        try
        {
            var interactions = new List<LlmInteraction>();
            // The cache is used only when a session id is given; otherwise everything comes from
            // the database.
            if (sessionId.HasValue && interactionCache.TryGet(sessionId.Value, out var cachedInteractions))
            {
                interactions.AddRange(cachedInteractions);
            }

            // Supplement with database query if needed
            if (count > interactions.Count)
            {
                using var connection = _dbInfo.CreateAndOpenConnection();
                // The query asks for count rows even if some are cached, and duplicates are
                // dropped by Id below. Example: with count 10 and 4 cached items, the query
                // returns up to 10 newest rows, any of the 4 cached ids among them are skipped,
                // and the rest are appended.
                var filter = CreateFilter(userId, agentId, sessionId, nodeName, count);
                var queried = await Task.Run(() => interactionPersister.Query(filter, connection));

                // Skip interactions already taken from the cache
                var cachedIds = new HashSet<Guid>(interactions.Select(cached => cached.Id));
                var newItems = queried.Where(i => !cachedIds.Contains(i.Id)).ToList();
                interactions.AddRange(newItems);
            }

            // Tool-role rows are removed before Take, so fewer than count records can come back
            // when tool rows filled part of the list.
            if (!includeToolCalls)
            {
                interactions = interactions.Where(i => !string.Equals(i.Role, "tool", StringComparison.OrdinalIgnoreCase))
                    .ToList();
            }

            // The cached part and the queried part are both newest first, so Take keeps the newest
            // count records.
            var result = interactions.Take(count).ToList();
            result.Reverse(); // Return in chronological order

            return new Response<IEnumerable<LlmInteraction>>
            {
                Result = result,
                HttpCode = HttpResponseCode.AOk
            };
        }
        catch (Exception ex)
        {
            return new Response<IEnumerable<LlmInteraction>>
            {
                HttpCode = HttpResponseCode.GeneralServerError,
                ErrorInfo = new ErrorInfo($"Error retrieving recent interactions: {ex.Message}")
            };
        }
    }

    public async Task<Response<IEnumerable<LlmInteraction>>> GetRecentInteractionsWithToolCallCount(
        int totalMessages, int toolCallCount = 10, string userId = null, string agentId = null, Guid? sessionId = null,
        string nodeName = null)
    {
        try
        {
            // A toolCallCount above totalMessages gets an error response rather than an exception.
            if (toolCallCount > totalMessages)
            {
                return new Response<IEnumerable<LlmInteraction>>
                {
                    HttpCode = HttpResponseCode.GeneralServerError,
                    ErrorInfo = new ErrorInfo(
                        $"Tool call count ({toolCallCount}) cannot exceed total messages ({totalMessages})")
                };
            }

            // Get all messages using cache and database (same logic as GetRecentInteractions)
            var interactions = new List<LlmInteraction>();

            if (sessionId.HasValue && interactionCache.TryGet(sessionId.Value, out var cachedInteractions))
            {
                interactions.AddRange(cachedInteractions);
            }

            if (totalMessages > interactions.Count)
            {
                using var connection = _dbInfo.CreateAndOpenConnection();
                var filter = CreateFilter(userId, agentId, sessionId, nodeName, totalMessages);
                var queried = await Task.Run(() => interactionPersister.Query(filter, connection));

                var cachedIds = new HashSet<Guid>(interactions.Select(cached => cached.Id));
                var newItems = queried.Where(i => !cachedIds.Contains(i.Id)).ToList();
                interactions.AddRange(newItems);
            }

            // Separate tool and non-tool messages
            var toolMessages =
                interactions.Where(i => string.Equals(i.Role, "tool", StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(i => i.Timestamp).ToList();
            var nonToolMessages = interactions.Where(i => !string.Equals(i.Role, "tool", StringComparison.OrdinalIgnoreCase))
                .ToList();

            // Keep only the most recent N tool messages with Content, empty Content for the rest
            var updatedToolMessages = new List<LlmInteraction>();
            // Tool messages are sorted newest first, so the first toolCallCount keep their content
            // and older ones get empty Content but stay in the list. Example: toolCallCount 2 with
            // 5 tool rows keeps content on the 2 newest and blanks the 3 older.
            for (int i = 0; i < toolMessages.Count; i++)
            {
                if (i < toolCallCount)
                {
                    // Keep full Content for the most recent N tool messages
                    updatedToolMessages.Add(toolMessages[i]);
                }
                else
                {
                    // Empty Content for older tool messages
                    toolMessages[i].Content = string.Empty;
                    var toolMessage = toolMessages[i];
                    updatedToolMessages.Add(toolMessage);
                }
            }

            // Combine both types
            var allMessages = new List<LlmInteraction>(updatedToolMessages);
            // Merge order does not matter because the result is re-sorted by Timestamp; blanked
            // tool rows still compete for the totalMessages slots.
            allMessages.AddRange(nonToolMessages);

            // Keep the newest totalMessages and return them oldest first
            var result = allMessages.OrderByDescending(i => i.Timestamp).Take(totalMessages).OrderBy(i => i.Timestamp).ToList();

            return new Response<IEnumerable<LlmInteraction>>
            {
                Result = result,
                HttpCode = HttpResponseCode.AOk
            };
        }
        catch (Exception ex)
        {
            return new Response<IEnumerable<LlmInteraction>>
            {
                HttpCode = HttpResponseCode.GeneralServerError,
                ErrorInfo = new ErrorInfo($"Error retrieving interactions with tool call count: {ex.Message}")
            };
        }
    }

    /// <summary>
    /// Counts rows whose Timestamp falls in the calendar month of the database's CURRENT_DATE,
    /// using PostgreSQL DATE_TRUNC. Unlike the other methods, a failure is raised to the host as an
    /// error event and rethrown wrapped in a TransferException.
    /// </summary>
    public async Task<long> GetTotalNoOfRowsThisMonth()
    {
        string errorMessage = string.Empty;
        try
        {
            using var connection = _dbInfo.CreateAndOpenConnection();
            var filter = new PersistableFilterBase
            {
                WhereClause = "DATE_TRUNC('month', \"Timestamp\") = DATE_TRUNC('month', CURRENT_DATE)"
            };

            var result = await Task.Run(() => interactionPersister.QueryCountLong(filter, connection));
            return result;
        }
        catch (Exception e)
        {
            errorMessage = $"Error retrieving the count of {nameof(LlmInteraction)}.";
            _host.RaiseErrorEvent(new ErrorInfo(e),
                ServerComponentTypes.AiAgent.ToString());
            throw new TransferException(errorMessage, e);
        }
    }

    /// <summary>
    /// Each null argument becomes TRUE so its condition drops out, and all nulls give a filter
    /// matching every row. String values have single quotes doubled to form SQL string literals,
    /// and AgentId is cast to text to compare with the string argument. MaxItems becomes 0 when no
    /// limit is given.
    /// </summary>
    private static PersistableFilterBase CreateFilter(string userId = null, string agentId = null,
        Guid? sessionId = null, string nodeName = null, int? maxItems = null)
    {
        var filter = new PersistableFilterBase
        {
            WhereClause = $@"({(userId == null
                     ? "TRUE"
                     : $"\"UserId\" = '{userId.Replace("'", "''")}'")})
                AND ({(agentId == null
                     ? "TRUE"
                     : $"\"AgentId\"::text = '{agentId.Replace("'", "''")}'")})
                AND ({(
                    sessionId == null
                        ? "TRUE"
                        : $"\"SessionId\" = '{sessionId}'"
                )})
                AND ({(nodeName == null
                     ? "TRUE"
                     : $"\"NodeName\" = '{nodeName.Replace("'", "''")}'")})",
            MaxItems = maxItems ?? 0
        };
        // AddInteraction and both read methods rely on this newest-first order for their trimming,
        // Take and reversal.
        filter.OrderByList.Add(new OrderBy("Timestamp", SortOrder.Descending));
        return filter;
    }
}
