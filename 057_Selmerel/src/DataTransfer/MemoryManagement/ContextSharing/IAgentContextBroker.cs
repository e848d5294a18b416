/*
 * Declares how shared agent contexts are created from a request and fetched by child agent session
 * id, either that session's own context or its list of ancestral contexts.
 */
namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing;

public interface IAgentContextBroker
{
    Task<SharedContextId> CreateSharedContextAsync(CreateSharedContextRequest request, CancellationToken cancellationToken = default);
    Task<SharedContext> GetSharedContextByChildAgentSessionIdAsync(Guid childAgentSessionId, CancellationToken cancellationToken = default);
    Task<List<SharedContext>> GetAncestralSharedContextAsync(Guid childAgentSessionId, CancellationToken cancellationToken = default);
}
