/*
 * Checks a deployed REST dataflow for emptiness, then runs request and response action checks, all
 * reporting into one shared verifier.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows;

public class RestApiFlowVerifier(RDataflowDocument document, RtDataflowVerifier rtDataflowVerifier)
{
    private readonly RDataflowDocument Document = document;
    private readonly FlowDocumentVerifier Verifier = rtDataflowVerifier;

    internal void VerifyRtDataflow()
    {
        VerifyEmptyDocument();

        new RequestActionVerifier(Document, Verifier).Verify();

        new ResponseActionVerifier(Document, Verifier).Verify();
    }

    /// <summary>
    /// Adds the error only when no messages exist yet and the action list has count zero. A null
    /// document or list returns early, because null compared with zero is unequal.
    /// </summary>
    private void VerifyEmptyDocument()
    {
        if (Verifier.Messages.Count != 0)
        {
            return;
        }

        if (Document?.Actions?.Count != 0)
        {
            return;
        }

        Verifier.AddError(Document.Name, Localizable.Strings.NoObjects);
    }
}
