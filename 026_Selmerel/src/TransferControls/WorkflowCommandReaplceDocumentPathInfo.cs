/*
 * Opens a dialog for replacing parameter info in the workflow shown in the IDE's selected
 * document. Perform does nothing unless that document is a workflow window. Otherwise it wraps the
 * window's workflow document in a FlowDocumentParameterInfo and hands it to a modal
 * FormParameterInfoReplacement. A TransferException raised while the dialog runs is shown in an
 * error box.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.ScheduleUI;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Command to replace document path info parameters
    /// </summary>
    public class WorkflowCommandReaplceDocumentPathInfo : WorkflowCommandBase
    {
        protected override Type FlowDocumentType => typeof(WorkflowDocumentBase);

        /// <summary>
        /// Initializes the instance of the <see cref="WorkflowCommandReaplceDocumentPathInfo"/> class
        /// </summary>
        public WorkflowCommandReaplceDocumentPathInfo()
        {
            Descriptor = Localizable.Commands.WorkflowCommandReplaceDocumentPathInfo;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Replace);
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // The selected document may be any kind of document window, so this type test guards
            // the cast below.
            if (!(IdeManager.Instance.SelectedDocument is DocumentWindowWorkflowBase))
            {
                return;
            }

            var documentEditor = (DocumentWindowWorkflowBase)IdeManager.Instance.SelectedDocument;
            // The parameter info is built from the live workflow document, not from a copy.
            var documentParamInfo = new FlowDocumentParameterInfo(documentEditor.WorkflowDocument);

            var formParameterInfoReplacement = new FormParameterInfoReplacement
            {
                HeaderText = Localizable.Strings.WorklflowParameters,
                DocumentParameterInfo = documentParamInfo
            };

            try
            {
                formParameterInfoReplacement.ShowDialog();
            }
            catch (TransferException ex)
            {
                // Only TransferException is caught, so any other exception propagates out of
                // Perform.
                InfoBox.ShowError(Form, ex);
            }
        }
    }
}
