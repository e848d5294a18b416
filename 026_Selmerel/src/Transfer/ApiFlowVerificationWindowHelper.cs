/*
 * Shows the results of an API flow verification in the IDE's "VerifyOutput" dockable window. The
 * constructor stores the flow name and the verifier in the base class fields. SetVerficationWindow
 * then turns the verifier's messages into a list, fills the window's control on that control's UI
 * thread and, unless told not to, brings the window to the front.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class ApiFlowVerificationWindowHelper : VerificationBase
    {
        public ApiFlowVerificationWindowHelper(string rDataflowName, RtDataflowVerifier verifier)
        {
            DocumentName = rDataflowName;
            Verifier = verifier;
        }

        public void SetVerficationWindow(bool multipleFileVerification, bool activateWindow = true)
        {
            var messages = GenerateVerificationMessageList();

            var control = (VerificationMessagesControlWPF) IdeManager.Instance.GetDockableWindowInnerControl("VerifyOutput");

            // When the control is null this comparison is false, so the else branch runs and the
            // null-conditional calls in PopulateVerificationControl do nothing.
            if (control?.InvokeRequired == true)
            {
                control.Dispatcher.Invoke(() =>
                {
                    PopulateVerificationControl(control, Verifier as RtDataflowVerifier, messages, multipleFileVerification);
                });
            }
            else
            {
                PopulateVerificationControl(control, Verifier as RtDataflowVerifier, messages, multipleFileVerification);
            }

            ActivateWindow(activateWindow);
        }

        private void ActivateWindow(bool activateWindow)
        {
            if (activateWindow)
            {
                IdeManager.Instance.ActivateDockableWindow("VerifyOutput");
            }
        }

        private void PopulateVerificationControl(VerificationMessagesControlWPF control, RtDataflowVerifier verifier, VerificationMessageList messages, bool multipleFileVerification)
        {
            // The panel title uses the name given to the constructor and falls back to the
            // verifier's document name only when that name is null.
            control?.SetPanelText(string.Format(Localization.Localizable.Strings.VerifyingApiFlow, DocumentName ?? verifier.Document.Name));
            control?.SetVerification(messages, multipleFileVerification);
        }
    }
}
