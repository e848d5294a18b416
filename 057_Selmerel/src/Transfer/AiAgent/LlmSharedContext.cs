using Selmerel.Core;
using Selmerel.DataTransfer.MemoryManagement.ContextSharing;
using Selmerel.DataTransfer.MemoryManagement.ContextSharing.Core;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Provides access to the context shared by the parent agents of the current agent session.
/// </summary>
public class LlmSharedContext
{
    private readonly IServerComponentHost _host;
    private readonly Guid _sessionId;

    public LlmSharedContext(IServerComponentHost host, Guid sessionId)
    {
        _host = host;
        _sessionId = sessionId;
    }

    /// <summary>
    /// Each read of this property calls the service again and blocks until it answers; nothing is
    /// cached.
    /// </summary>
    public string AncestralContext => GetAncestralContext();

    /// <summary>
    /// Each read of this property re-queries the parent context and blocks the caller until the
    /// result is back.
    /// </summary>
    public string ParentsContextSummary => GetParentsContext();


    private string GetParentsContext()
    {
        // With no host there is no service to ask, so the result is an empty string rather than an
        // exception.
        if (_host is null)
        {
            return string.Empty;
        }

        // A new service is built on every call, with null passed as its second argument.
        var contextSharingService = new ContextSharingService(_host, null);

        // Get the shared context based on the current agent session ID
        var sharedContext =
            contextSharingService.GetSharedContextByChildAgentSessionIdAsync(_sessionId)
                .Result;

        // Only the parsed summary text is returned, so the raw shared-context object never leaves
        // this class.
        var parentsContext = SharedContext.ParseContextSummary(sharedContext);
        
        return parentsContext;
    }

    private string GetAncestralContext()
    {
        // With no host the result is an empty string, the same as in GetParentsContext.
        if (_host is null)
        {
            return string.Empty;
        }

        var contextSharingService = new ContextSharingService(_host, null);

        // Get the complete shared context based on the current agent session ID
        var sharedContext =
            contextSharingService.GetAncestralContextByChildAgentSessionIdAsync(_sessionId)
                .Result; 

        // ParseAncestralContext turns the complete ancestral chain into one string, unlike the
        // parents-only summary.
        var ancestralContext = SharedContext.ParseAncestralContext(sharedContext);
        
        return ancestralContext;
    }
}
