/*
 * Operation settings that verify under a given name and initialize from a runtime flow context.
 */
namespace Selmerel.Transfer;

public interface IOperationContext
{
    void Verify(string name, FlowDocumentVerifier verifier);
    void Initialize(IFlowRuntimeContext context);
}
