/*
 * Verifies the selected data model document for read-and-write deployment. The command is visible
 * only while the selected document's file type is the data model type.
 */
using Selmerel.Transfer.DataModel;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Versioning;

namespace Selmerel.TransferControls
{
    public class CommandVerifyStartForDataModelReadAndWriteDeployment : CommandVerifyStart
    {
        public CommandVerifyStartForDataModelReadAndWriteDeployment()
        {
            Descriptor = Localizable.Commands.CommandVerifyForDataModelReadAndWriteDeployment;
        }
        public override bool Visible => IdeManager.Instance.SelectedDocument?.FileType == Localizable.DocDesc.DataModel.DocWinStr;
        

            protected override void Perform()
        {
            // Unlike the sibling deployment commands, this one does not check for an open project.
            // It also passes no verification context, so RunVerify's default for that parameter
            // applies.
            if (IdeManager.Instance.SelectedDocument is ISupportsVerify supportsVerify && supportsVerify.VerifyObject is not null)
            {
                Verifier.RunVerify(supportsVerify.VerifyObject, 
                    IdeManager.Instance.SelectedDocument.Text, 
                    isValidationMessage: true, 
                    isPushdownVerification: IsPushdown);
            }
        }
    }
}
