/*
 * Creates and reads shared contexts, which are summaries of a parent agent's state stored so that
 * a child agent session can pick them up. Creation calls the summarizer, serializes its result
 * into SummaryContent and saves the row inside a transaction. Reads query the persister by
 * SessionId, then turn SummaryContent and AccessPolicyJson back into objects through
 * DeserializeContext. Every public method is timed and counted in a private PerformanceMetrics,
 * writes failures to the host's JobTraceWriter and rethrows them. Rows that are found are also put
 * into a sliding-window cache, which Dispose releases.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Text.Json;
using Selmerel.Core;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.DataTransfer.MemoryManagement.ContextSharing.Persistence;

namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing.Core;

public class AgentContextBroker : IAgentContextBroker, IDisposable
{
    private readonly IServerComponentHost _host;
    private readonly IContextSummarizer _contextSummarizer;
    private readonly SharedContextPersister _sharedContextPersister;
    private readonly DatabaseInfo _dbInfo;
    /// <summary>
    /// Built with spans of 30 and 5 minutes; entries are added after a save or a successful query.
    /// </summary>
    private readonly SlidingWindowCache<Guid, SharedContext> _sharedContextCache;
    private readonly PerformanceMetrics _metrics;
    private readonly TraceWriter _traceWriter;
  
    /// <summary>
    /// Set once by Dispose(bool) so that a repeated Dispose call does nothing.
    /// </summary>
    private bool _disposed;
    
    public AgentContextBroker(IServerComponentHost host, SharedContextPersister sharedContextPersister, IContextSummarizer contextSummarizer, TraceWriter traceWriter)
    {
        _host = host ?? throw new ArgumentNullException(nameof(host));
        _sharedContextPersister = sharedContextPersister ?? throw new ArgumentNullException(nameof(sharedContextPersister));
        _contextSummarizer = contextSummarizer ?? throw new ArgumentNullException(nameof(contextSummarizer));
        // Taken from the persister so that saves and queries go to the same database the persister
        // was built for.
        _dbInfo = sharedContextPersister.DbInfo;
        _sharedContextCache = new SlidingWindowCache<Guid, SharedContext>(TimeSpan.FromMinutes(30), TimeSpan.FromMinutes(5));
        _metrics = new PerformanceMetrics();
    }
    
    public async Task<SharedContextId> CreateSharedContextAsync(CreateSharedContextRequest request, CancellationToken cancellationToken = default)
    {
        // The scope is disposed when the method exits, so the recorded time also covers calls that
        // end by throwing.
        using var timer = _metrics.StartTimer("CreateSharedContext");
        
        try
        {
            // Build the summarization request
            var summarizationRequest = new SummarizationRequest
            {
                UserId = request.UserId,
                AgentId = request.ParentAgentId,
                SessionId = request.SessionId,
                TargetTokenCount = request.TargetTokenCount,
                IncludeWorkingMemory = request.IncludeWorkingMemory,
                IncludeChatMessages = request.IncludeChatMessages,
                ChatMessages = request.ChatMessages,
                AdditionalGuidelines = request.AdditionalGuidelines
            };

            // The summarizer runs before any connection is opened, so no database transaction is
            // held while it works.
            var summary = await _contextSummarizer.SummarizeAsync(summarizationRequest, cancellationToken);

            // The summary is stored as JSON in SummaryContent, and its SummaryTokenCount becomes
            // the row's TokenCount.
            var entity = new SharedContext
            {
                Id = Guid.NewGuid(),
                ParentAgentId = request.ParentAgentId,
                UserId = request.UserId,
                SessionId = request.SessionId,
                SummaryContent = JsonSerializer.Serialize(summary),
                TokenCount = summary.SummaryTokenCount,
                CompressionRatio = 0,
                ExpiresAt = DateTime.UtcNow.Add(request.ExpirationTimespan ?? TimeSpan.FromHours(2)),
            };
            
            // Each call opens its own connection, which is disposed when the try block ends.
            using var connection = _dbInfo.CreateAndOpenConnection();
            using var transaction = connection.BeginTransaction();
            try
            {
                // Save the current subsession's summary
                _sharedContextPersister.Save(entity, connection, transaction);
                // Commits before tracing, so the row is saved once this line returns.
                transaction.Commit();
                
                _host.JobTraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
                {
                    Message = $"Created shared context {entity.Id} for parent agent {request.ParentAgentId}" + 
                              (request.IncludeChatMessages ? " using chat-based approach" : " using working memory approach"),
                    Severity = TraceSeverity.Info
                });
            }
            catch
            {
                // Undoes the save and rethrows to the outer catch, which logs the error and counts
                // it.
                transaction.Rollback();
                throw;
            }

            // Update cache
            _sharedContextCache.Set(entity.Id, entity);
                
            // Update metrics
            _metrics.IncrementCounter("SharedContextsCreated");

            // The id is returned only after the commit has succeeded and the cache has been
            // updated.
            return new SharedContextId(entity.Id);
        }
        catch (Exception ex)
        {
            _host.JobTraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
            {
                Message = "Failed to create shared context",
                Severity = TraceSeverity.Error,
                ErrorInfo = new ErrorInfo(ex)
            });
            _metrics.IncrementCounter("CreateSharedContextErrors");
            throw;
        }
    }
    
    public async Task<SharedContext> GetSharedContextByChildAgentSessionIdAsync(Guid childAgentSessionId, CancellationToken cancellationToken = default)
    {
        using var timer = _metrics.StartTimer("GetSharedContext");
        
        try
        {
            // Load from database
            using var connection = _dbInfo.CreateAndOpenConnection();
            // Only the first row with this SessionId is used, even if several rows match.
            var context = _sharedContextPersister.Query(whereClause: new SqlBinaryOperator(
                left: new SqlColumn("SessionId"),
                right: new SqlConstant(childAgentSessionId),
                oper: SqlBinaryOperatorType.Equal), connection).FirstOrDefault();

            // A row counts only while IsActive is set and ExpiresAt is still ahead of now; an
            // ExpiresAt equal to now already counts as expired.
            if (context == null || !context.IsActive || context.ExpiresAt <= DateTime.UtcNow)
            {
                // When no active, unexpired row matches, an empty SharedContext is returned, so
                // callers must check its fields instead of testing for null.
                var tempContext = new SharedContext();
                return DeserializeContext(tempContext);
            }

            if(context != null)
            {
                // Valid rows are cached under their own Id, not under the session id that was
                // looked up.
                _sharedContextCache.Set(context.Id, context);
                _metrics.IncrementCounter("DatabaseHits");
            }
            
            return DeserializeContext(context);
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException and not ContextNotFoundException and not ContextExpiredException)
        {
            // Reached only for exceptions other than UnauthorizedAccessException,
            // ContextNotFoundException and ContextExpiredException; those three reach the caller
            // with no trace entry and no error count.
            _host.JobTraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
            {
                Message = $"Failed to get shared context ",
                Severity = TraceSeverity.Error,
                ErrorInfo = new ErrorInfo(ex)
            });
            _metrics.IncrementCounter("GetSharedContextErrors");
            throw;
        }
    }
    
    public async Task<List<SharedContext>> GetAncestralSharedContextAsync(Guid childAgentSessionId, CancellationToken cancellationToken = default)
    {
        using var timer = _metrics.StartTimer("GetAncestralSharedContext");

        var ancestralContexts = new List<SharedContext>();
        try
        {
            using var connection = _dbInfo.CreateAndOpenConnection();

            var currentSessionId = childAgentSessionId;

            // Walks child to parent: each found context's ParentAgentId becomes the next session
            // id. The list runs nearest ancestor first and stops at the first missing, inactive or
            // expired context.
            while (true) {
                // Checked before each query, so a long chain of ancestors can be stopped between
                // lookups.
                cancellationToken.ThrowIfCancellationRequested();
                var context = _sharedContextPersister.Query(whereClause: new SqlBinaryOperator(
                    left: new SqlColumn("SessionId"),
                    right: new SqlConstant(currentSessionId),
                    oper: SqlBinaryOperatorType.Equal), connection).FirstOrDefault();

                // Uses the same validity rule as GetSharedContextByChildAgentSessionIdAsync: a row
                // must be active and unexpired.
                if (context == null || !context.IsActive || context.ExpiresAt <= DateTime.UtcNow)
                    break;

                var ancestorContext = DeserializeContext(context);
                _sharedContextCache.Set(ancestorContext.Id, ancestorContext);
                ancestralContexts.Add(ancestorContext);

                // Relies on ParentAgentId holding the parent's session id, because the next pass
                // looks it up as a SessionId.
                currentSessionId = ancestorContext.ParentAgentId;
            }
            
            // The list is empty when the child's own session has no valid context.
            return ancestralContexts;
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException and not ContextNotFoundException and not ContextExpiredException)
        {
            _host.JobTraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
            {
                Message = $"Failed to get shared context ",
                Severity = TraceSeverity.Error,
                ErrorInfo = new ErrorInfo(ex)
            });
            _metrics.IncrementCounter("GetSharedContextErrors");
            throw;
        }
    }
    
    
    /// <summary>
    /// Fills Summary and AccessPolicy on the same entity and returns it. If parsing throws, a
    /// warning is traced and the entity comes back with whatever those properties already held.
    /// </summary>
    private SharedContext DeserializeContext(SharedContext entity)
    {
        try
        {
            entity.Summary = JsonSerializer.Deserialize<ContextSummary>(entity.SummaryContent);
            // AccessPolicy is parsed only when JSON is present; otherwise it is left as it was.
            if (!string.IsNullOrEmpty(entity.AccessPolicyJson))
            {
                entity.AccessPolicy = JsonSerializer.Deserialize<ContextAccessPolicy>(entity.AccessPolicyJson);
            }
            return entity;
        }
        catch (Exception ex)
        {
            _host.JobTraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
            {
                Message = $"Failed to deserialize context {entity.Id}",
                Severity = TraceSeverity.Warning,
                ErrorInfo = new ErrorInfo(ex)
            });
            return entity;
        }
    }
    
    /// <summary>
    /// The cache is released only when disposing is true, meaning the call came from Dispose()
    /// rather than from a finalizer.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                _sharedContextCache?.Dispose();
            }
            _disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
