/*
 * Verifies an LLM generation document in two passes. RunVerify first runs the document's own
 * Verify into a new VerificationContext, then runs an LLMTemplateVerifier and appends its messages
 * after the context's messages, returning that combined list.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.DataTransfer;

namespace Selmerel.TransferControls;

internal class LLMTemplateDocumentVerifier : FlowVerifierBase
{
    private readonly LLMGenerationDocument LLMTemplateDocument;

    public LLMTemplateDocumentVerifier(LLMGenerationDocument document)
    {
        LLMTemplateDocument = document;
    }

    protected override object RunVerify()
    {
        var verifier = new LLMTemplateVerifier(LLMTemplateDocument);
        var vc = new VerificationContext();
        LLMTemplateDocument.Verify(vc);
        verifier.Verify();
        var verifierMessage = GetMessages(verifier);
        var vcMessage = vc.Messages;
        vcMessage.AddRange(verifierMessage);
        return vcMessage;
    }
}
