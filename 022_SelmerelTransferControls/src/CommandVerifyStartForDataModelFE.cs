/*
 * Verifies the selected document's verify object in the data model front-end context. Perform
 * first requires an open project. Without one it shows a validation notice and stops.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Versioning;

namespace Selmerel.TransferControls
{
    public class CommandVerifyStartForDataModelFE:CommandVerifyStart
    {
        public CommandVerifyStartForDataModelFE()
        {
            Descriptor = Localizable.Commands.CommandVerifyForFE;
        }

        protected override void Perform()
        {
            if (IdeManager.Instance.ProjectController.CurrentProjectPath == null)
            {
                WindowsControls.InfoBoxWPF.ShowValidation(Localizable.Messages.AProjectMustBeOpenToExecuteThisCommandAndDocumentShouldBePartOfTheProject.Text);
                return;
            }

            // The pattern match also fails for a null selected document. So an empty selection, a
            // document that cannot be verified, or one without a verify object does nothing. The
            // document's text is passed along to label the results.
            if (IdeManager.Instance.SelectedDocument is ISupportsVerify supportsVerify && supportsVerify.VerifyObject is not null)
            {
                Verifier.RunVerify(supportsVerify.VerifyObject, 
                    IdeManager.Instance.SelectedDocument.Text, 
                    isValidationMessage: true, 
                    isPushdownVerification: IsPushdown,
                    verificationContext: ContextType.DataModelForFE);
            }
        }
    }
}
