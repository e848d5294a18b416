/*
 * Persists AiFlowDocument objects through FlowPersister. The short constructor sets both object
 * names to "AiFlow" and records runtime mode, while the other passes every name through.
 */
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer;

public class AiDocumentPersister : FlowPersister<AiFlowDocument>
{
    public AiDocumentPersister(
        IProjectContext? repository = null,
        bool isRuntime = false,
        IServerComponentHost? host = null) : base(host,
        "AiFlow",
        "AiFlow",
        repository)
    {
        IsRuntime = isRuntime;
    }

    public AiDocumentPersister(IServerComponentHost? host, string objectName, string cpObjectName, IProjectContext? archive)
        : base(host, objectName, cpObjectName, archive)
    {
    }
}
