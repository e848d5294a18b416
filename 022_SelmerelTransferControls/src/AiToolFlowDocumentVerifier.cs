/*
 * Verifies a dataflow document as an AI tool flow. RunVerify builds a context with its own
 * verifier key, verifies only the optional action name held in ActionName, and returns the
 * verifier's messages.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls;

internal class AiToolFlowDocumentVerifier : FlowVerifierBase
{
    private readonly RDataflowDocument Document;

    public AiToolFlowDocumentVerifier(RDataflowDocument document, string actionName = null)
    {
        Document = document;
        ActionName = actionName;
    }

    public string ActionName
    {
        get;
        set;
    }

    protected override object RunVerify()
    {
        var context = new FlowDocumentContext(Document, "Verifiers:314");
        var verifier = new AiToolFlowVerifier(context);
        verifier.Verify(ActionName);
        return GetMessages(verifier);
    }
}
