/*
 * Shares grid layout and message flattening among flow-based verifiers, so subclasses only have to
 * implement RunVerify and can turn a FlowDocumentVerifier's output into one list with GetMessages.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal abstract class FlowVerifierBase : Verifier
    {
        protected override void BuildGrid(System.Windows.Forms.DataGridView view)
        {
            view.Columns["Severity"].Visible = true;
            view.Columns["ItemName"].Visible = true;
            view.Columns["Context"].Visible = true;
            view.Columns["Message"].Visible = true;
        }

        /// <summary>
        /// Unlike the deployment verifier, this fills only the name and context cells, leaving the
        /// Message cell to other code.
        /// </summary>
        protected override void FillRow(System.Windows.Forms.DataGridViewRow row, VerificationMessage message)
        {
            row.Cells["ItemName"].Value = message.Name;
            row.Cells["Context"].Value = message.ContextType;
        }

        /// <summary>
        /// Builds a single list by passing each key and value of the verifier's Messages to
        /// AddRange, in that order; an empty Messages yields an empty list.
        /// </summary>
        protected static VerificationMessageList GetMessages(FlowDocumentVerifier verifier)
        {
            var messages = new VerificationMessageList();
            foreach (var document in verifier.Messages)
            {
                messages.AddRange(document.Key, document.Value);
            }
            return messages;
        }
    }
}
