/*
 * Flow context that gives its document context and resolves parameters in a string.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public interface IFlowContext
    {
        FlowDocumentContext DocumentContext { get; }

        string ResolveParameters(string paramString);
    }
}
