/*
 * Thin facade that lazily builds a SharedContextPersister, a ContextSummarizer and an
 * AgentContextBroker, then forwards create and read calls to the broker. The three are held in
 * static fields, so the first service instance to touch a property fixes the host and database
 * they use for every later instance in the process. Each forwarding method traces a failure to the
 * host's JobTraceWriter and rethrows it, after the broker has already traced it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataTransfer.MemoryManagement.ContextSharing.Persistence;

namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing.Core;

/// <summary>
/// Manages the storage to and retrieval from permanent shared Storage items created by the AIAgent.
/// </summary>
public class ContextSharingService : IDisposable
{
    private readonly IServerComponentHost _host;
    private readonly DatabaseInfo _dbInfo;
    private readonly TraceWriter _traceWriter;
    /// <summary>
    /// Static fields, so once created these objects are shared by every ContextSharingService
    /// instance.
    /// </summary>
    private static SharedContextPersister _sharedContextPersister;
    private static IContextSummarizer _contextSummarizer;
    private static IAgentContextBroker _agentContextBroker;
#pragma warning disable CS0414
    private readonly Timer? _cleanupTimer;
#pragma warning restore CS0414

    public ContextSharingService(IServerComponentHost host, TraceWriter? traceWriter = null)
    {
        _host = host ?? throw new ArgumentNullException(nameof(host));
        // Null when the host does not implement IHasVectorDb or has no VectorRepo.
        _dbInfo = (_host as IHasVectorDb)?.VectorRepo?.DbInfo;
        // Without a supplied writer, a TraceWriterImp bound to the host is created.
        _traceWriter = traceWriter ?? new TraceWriterImp(_host);
    }
    
    private SharedContextPersister SharedContextPersister
    {
        get
        {
            if (_sharedContextPersister == null)
                _sharedContextPersister = new SharedContextPersister(_dbInfo);
            return _sharedContextPersister;
        }
    }
    public IContextSummarizer ContextSummarizer
    {
        get
        {
            if (_contextSummarizer == null)
                _contextSummarizer = new ContextSummarizer(_host);
            return _contextSummarizer;
        }
    }
    /// <summary>
    /// The first read builds the persister and summarizer through their properties, then passes
    /// both to the broker.
    /// </summary>
    public IAgentContextBroker AgentContextBroker
    {
        get
        {
            if (_agentContextBroker == null)
                _agentContextBroker = new AgentContextBroker(_host, SharedContextPersister, ContextSummarizer, _traceWriter);
            return _agentContextBroker;
        }
    }
    
    public async Task<Guid> CreateSharedContextAsync(CreateSharedContextRequest request)
    {
        try
        {
            // No token is passed, so the broker runs with the default token, which cannot be
            // cancelled.
            var result = await AgentContextBroker.CreateSharedContextAsync(request);
            // Unwraps the SharedContextId returned by the broker into its Guid through an explicit
            // conversion.
            return (Guid)result;
        }
        catch (Exception ex)
        {
            _host.JobTraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
            {
                Message = "Failed to create shared context",
                Severity = TraceSeverity.Error,
                ErrorInfo = new ErrorInfo(ex)
            });
            throw;
        }
    }

    
    public async Task<SharedContext> GetSharedContextByChildAgentSessionIdAsync(Guid childAgentSessionId)
    {
        try
        {
            var result = await AgentContextBroker.GetSharedContextByChildAgentSessionIdAsync(childAgentSessionId);
            return result;
        }
        catch (Exception ex)
        {
            _host.JobTraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
            {
                Message = $"Failed to get shared context of child agent with session id {childAgentSessionId}",
                Severity = TraceSeverity.Error,
                ErrorInfo = new ErrorInfo(ex)
            });
            throw;
        }
    }
    
    public async Task<List<SharedContext>> GetAncestralContextByChildAgentSessionIdAsync(Guid childAgentSessionId)
    {
        try
        {
            var result = await AgentContextBroker.GetAncestralSharedContextAsync(childAgentSessionId);
            return result;
        }
        catch (Exception ex)
        {
            _host.JobTraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
            {
                Message = $"Failed to get ancestral context of child agent with session id {childAgentSessionId}",
                Severity = TraceSeverity.Error,
                ErrorInfo = new ErrorInfo(ex)
            });
            throw;
        }
    }
    
    /// <summary>
    /// Nothing is released here; the static persister, summarizer and broker outlive this object.
    /// </summary>
    public void Dispose()
    {
        GC.SuppressFinalize(this);
    }
}
