using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls;

internal class ApiFlowVerifier : FlowVerifierBase
{
    private readonly RDataflowDocument Document;
    private readonly bool IsPushdown;

    /// <summary>
    /// A null action name is passed through to Verify unchanged; the verifier kind is chosen from
    /// isPushdown.
    /// </summary>
    public ApiFlowVerifier(RDataflowDocument document, string actionName = null, bool isPushdown = false)
    {
        IsPushdown = isPushdown;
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
        var context = new FlowDocumentContext(Document, "Verifiers:313");
        // Pushdown verification uses the pushdown verifier, which resolves no expressions; otherwise the runtime dataflow
        // verifier runs with default settings.
        FlowDocumentVerifier verifier = IsPushdown ? new PushdownVerifier(context) : new RtDataflowVerifier(context);
        verifier.Verify(ActionName);
        return GetMessages(verifier);
    }
}
