/*
 * Verifies a workflow document, optionally for a single named action and job, and flattens the
 * verifier's messages into one list for display through the grid logic of FlowVerifierBase.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;

namespace Selmerel.TransferControls
{
    internal class WorkflowVerifier : FlowVerifierBase
    {
        private readonly WorkflowDocumentBase Document;
        private readonly Job Job;

        public WorkflowVerifier(WorkflowDocumentBase document, string actionName, Job job)
        {
            Document = document;
            ActionName = actionName;
            Job = job;
        }

        public string ActionName { get; set; }

        protected override object RunVerify()
        {
            // The document is wrapped in a FlowDocumentContext with the fixed "Verifiers:334"
            // value and null as its other arguments.
            var verifier = new WorkflowDocumentVerifier(new FlowDocumentContext(Document, "Verifiers:334", null), Job);

            verifier.Verify(ActionName);

            var messages = new VerificationMessageList();
            // Unlike GetMessages, only the values of Messages are used, each added with false as
            // the second argument.
            foreach (var document in verifier.Messages.Values)
            {
                messages.AddRange(document, false);
            }
            return messages;
        }
    }
}
