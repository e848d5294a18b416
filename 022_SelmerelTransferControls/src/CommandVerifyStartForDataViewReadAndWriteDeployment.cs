/*
 * Verifies the current view of the selected data model diagram for read-and-write deployment. The
 * two properties reach the model document through the selected window, its diagram view and that
 * view's model document, using direct casts rather than type checks.
 */
using Selmerel.Transfer.DataModel;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Versioning;
using Selmerel.Transfer;
using Selmerel.WindowsControlsWPF;
using Binding = System.Windows.Data.Binding;

namespace Selmerel.TransferControls
{
    public class CommandVerifyStartForDataViewReadAndWriteDeployment:CommandVerifyStart
    {
        /// <summary>
        /// Each cast throws InvalidCastException if the selected document is not a diagram window
        /// holding a data model document. A null selected document ends in a
        /// NullReferenceException.
        /// </summary>
        public IDataModelView CurrentView => ((DataModelDocument)((IHasDataModelDocument)((DocumentWindowDiagramWpf)IdeManager.Instance.SelectedDocument).
            DiagramView).ModelDocument).CurrentView;
        public DataModelDocument CurrentDocument => (DataModelDocument)((IHasDataModelDocument)((DocumentWindowDiagramWpf)IdeManager.Instance.SelectedDocument).
            DiagramView).ModelDocument;
        
        public CommandVerifyStartForDataViewReadAndWriteDeployment()
        {
            Descriptor = Localizable.Commands.CommandVerifyForDataViewReadAndWriteDeployment;
        }

        protected override void Perform()
        {
            if (IdeManager.Instance.ProjectController.CurrentProjectPath == null)
            {
                WindowsControls.InfoBoxWPF.ShowValidation(Localizable.Messages.AProjectMustBeOpenToExecuteThisCommandAndDocumentShouldBePartOfTheProject.Text);
                return;
            }
            // Only a view that is a flow diagram info is verified, and other views are skipped.
            // The view itself, not its document, goes to RunVerify, with no verification context.
            if (CurrentView is DataModelFlowDiagramInfo dataModelView)
            {
                Verifier.RunVerify(dataModelView, 
                    IdeManager.Instance.SelectedDocument.Text, 
                    isValidationMessage: true, 
                    isPushdownVerification: IsPushdown);
            }
        }
    }
}
