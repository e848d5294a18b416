/*
 * Checks a dataflow document before deployment and reports through the host's trace channel under
 * one trace session id. VerifyFlow logs a start message, runs a full DataflowVerifier pass, then
 * hands the result to AggregateResults. That method returns quietly when there are no messages.
 * Otherwise it traces every message as an error and throws.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class PlotFlowVerifier
    {
        public PlotFlowVerifier(IServerComponentHost host, long traceSessionId)
        {
            Host = host;
            TraceId = traceSessionId;
        }

        private IServerComponentHost Host { get; }
        public long TraceId { get; }

        public void VerifyFlow(DataflowDocument doc)
        {
            // A null document is skipped, with no trace and no error.
            if (doc == null) return;

            ApiFlowDeploymentSupport.AddTrace(Host, new TraceItem(Localizable.Messages.VerifyingFlowForDeployment.Text, TraceSeverity.Info)
            {
                TraceSessionId = TraceId
            });

            var documentContext = new FlowDocumentContext(doc);
            var verifier = new DataflowVerifier(documentContext);
            verifier.VerifyFull();
            AggregateResults(verifier);
        }

        private void AggregateResults(DataflowVerifier verifier)
        {
            var msgList = verifier.Messages.ToVerificationMessageList();
            if (msgList.Count == 0) return;
            RaiseException(msgList);
        }

        private void RaiseException(VerificationMessageList msgList)
        {
            msgList.ForEach(x => ApiFlowDeploymentSupport.AddTrace(Host, new TraceItem() 
            { 
                Message = x.Message,
                Severity = TraceSeverity.Error,
                TraceSessionId = TraceId
            }));
            // Any message at all fails the flow, whatever its original severity. All messages are
            // traced before the generic exception is thrown, so the details reach the trace log.
            throw new Exception(Localizable.Messages.VerificationFailedForGraphFlow.Text);
        }
    }
}
