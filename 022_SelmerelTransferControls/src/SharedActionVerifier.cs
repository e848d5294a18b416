/*
 * Verifies a shared action by running the data-flow library's verifier of the same name, fully
 * qualified to avoid the clash with this class, and flattening its messages through GetMessages.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls
{
    internal class SharedActionVerifier : FlowVerifierBase
    {
        private readonly SharedAction Action;

        public SharedActionVerifier(SharedAction action)
        {
            Action = action;
        }

        protected override object RunVerify()
        {
            var verifier = new Selmerel.Transfer.Dataflow.SharedActionVerifier(Action);
            verifier.Verify(null);

            return GetMessages(verifier);
        }
    }
}
