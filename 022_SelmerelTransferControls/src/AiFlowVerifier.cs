/*
 * Verifies an AI flow document: it wraps the document in a flow context, runs the AI flow document
 * verifier and returns the collected messages.
 */
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls;

internal class AiFlowVerifier(AiFlowDocument document) : FlowVerifierBase
{
    private readonly AiFlowDocument _document = document;

    protected override object RunVerify()
    {
        var verifier = new AiFlowDocumentVerifier(new FlowDocumentContext(_document));
        verifier.Verify();
        return GetMessages(verifier);
    }
}
