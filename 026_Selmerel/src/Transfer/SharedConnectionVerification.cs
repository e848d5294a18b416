/*
 * Checks a shared action file and reports whether it can be deployed as a shared connection. The
 * file is loaded and run through the shared action verifier, then checked for a connection item.
 * Its messages are optionally shown in the "VerifyOutput" window before a status is returned.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.IDE;
using Selmerel.Localization;
using SharedActionVerifier = Selmerel.Transfer.Dataflow.SharedActionVerifier;

namespace Selmerel.Transfer
{
    public class SharedConnectionVerification : VerificationBase
    {
        public SharedConnectionVerificationStatus VerifySharedConnection(string filePath, bool showVerificationErrors = true)
        {
            var sharedAction = new SharedActionPersister().LoadXmlFromFile(filePath);
            Verifier = new SharedActionVerifier(sharedAction);
            Verifier.VerifyFull();

            // Adds an error when the shared action holds an item that does not create a server
            // shared connection; a null item adds nothing.
            VerifySharedConnection(sharedAction);

            try
            {
                // The extension is stripped for display; if that throws, the raw document name is
                // used instead.
                DocumentName = FilePath.GetFileNameWithoutExtension(Verifier?.Document?.Name);
            }
            catch (Exception)
            {
                DocumentName = Verifier?.Document?.Name;
            }

            if (showVerificationErrors)
            {
                SetVerficationWindow();
            }

            // Errors outrank warnings: with 0 errors and 2 warnings the result is
            // VerifiedWithWarnings, and only 0 of both gives VerifiedSuccessfully.
            return Verifier.Messages.ErrorCount != 0
                ? SharedConnectionVerificationStatus.VerifiedWithErrors
                : Verifier.Messages.WarningMessages.GetCount() != 0
                    ? SharedConnectionVerificationStatus.VerifiedWithWarnings
                    : SharedConnectionVerificationStatus.VerifiedSuccessfully;
        }

        private void VerifySharedConnection(SharedAction doc)
        {
            var item = doc.ItemData;
            if (item is not null && item is not ICreatesServerSharedConnectionInfo)
            {
                Verifier.AddError(item.Name, Localization.Localizable.Messages.OnlyConnectionsCanBeDeployed.Text);
            }
        }

        private void SetVerficationWindow()
        {
            var messages = GenerateVerificationMessageList();
            var control = (VerificationMessagesControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("VerifyOutput");

            // The panel text is set to the verifying text before the messages are loaded and
            // replaced with the verified text afterward.
            control?.SetPanelText(string.Format(Localization.Localizable.Strings.VerifyingApiFlow, DocumentName));
            control?.SetVerification(messages, false);
            control?.SetPanelText(string.Format(Localization.Localizable.Strings.VerifiedSharedConnection, DocumentName));

            IdeManager.Instance.ActivateDockableWindow("VerifyOutput");
        }
    }
}
