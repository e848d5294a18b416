/*
 * Verifies the selected document's verify object for read-only deployment of a data model. The
 * pushdown flag comes from the base command.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Versioning;

namespace Selmerel.TransferControls
{
    public class CommandVerifyStartForDataModelReadOnlyDeployment:CommandVerifyStart
    {
        public CommandVerifyStartForDataModelReadOnlyDeployment()
        {
            Descriptor = Localizable.Commands.CommandVerifyForDataModelReadOnlyDeployment;
        }

        protected override void Perform()
        {
            // Verification needs an open project. Without one, a validation notice is shown and
            // nothing is verified.
            if (IdeManager.Instance.ProjectController.CurrentProjectPath == null)
            {
                WindowsControls.InfoBoxWPF.ShowValidation(Localizable.Messages.AProjectMustBeOpenToExecuteThisCommandAndDocumentShouldBePartOfTheProject.Text);
                return;
            }

            // A null selected document, a document that cannot be verified, or a missing verify
            // object makes the match fail. In each case nothing happens, with no message shown.
            if (IdeManager.Instance.SelectedDocument is ISupportsVerify supportsVerify && supportsVerify.VerifyObject is not null)
            {
                Verifier.RunVerify(supportsVerify.VerifyObject, 
                    IdeManager.Instance.SelectedDocument.Text, 
                    isValidationMessage: true, 
                    isPushdownVerification: IsPushdown,
                    verificationContext: ContextType.DataModelForReadOnlyDeployment);
            }
        }
    }
}
