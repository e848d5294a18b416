/*
 * Purposes a document metadata entry can serve.
 */
namespace Selmerel.Transfer;

public enum DocumentMetaPurpose
{
    Source,
    Destination,
    Context,
    ContextAndSingleton,
    WorkflowDecision
}
