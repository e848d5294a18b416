/*
 * Base for API flow diagram commands. Each command holds its own deployment handler, plus helpers
 * that read the selected RDataflow document window. CanShowDeploy and GetDocument both work on
 * whatever document the IDE has selected at call time.
 */
using System.Windows.Controls;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControlsWPF;
using Selmerel.BaseControls;

using DataTransfer = Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class ApiFlowCommandBase : DiagramCommandBase
    {
        /// <summary>
        /// Created in the constructor and used by derived commands for their save, project and
        /// catalog checks.
        /// </summary>
        protected DeploymentCommandsHandler _Verifier;
        public ApiFlowCommandBase()
        {
            this.Category = "Dataflow";
            _Verifier = new DeploymentCommandsHandler();
        }

        protected bool CanShowDeploy()
        {
            if (IdeManager.Instance.SelectedDocument == null)
                return false;

            var currentDocumentWindow = IdeManager.Instance.SelectedDocument as DocumentWindowRDataflowWpf;

            // True when the window is an RDataflow window and either has no current instance yet
            // or its document has at least one action. Any other window type gives false.
            return currentDocumentWindow != null && (
                currentDocumentWindow.CurrentInstance == null ||
                (GetDocument() as RDataflowDocument)?.Actions.Count > 0);
        }

        protected virtual IPersistable GetDocument()
        {
            DocumentWindowRDataflowWpf  _Document = IdeManager.Instance.SelectedDocument as DocumentWindowRDataflowWpf;

            IPersistable _CurrentInstance = _Document.CurrentInstance;

            // Copies the selected document's text into the window's Text on the UI thread, after
            // the instance has already been read.
            _Document.InvokeOnUiThreadIfRequired(() =>
            {
                var newObjText = IdeManager.Instance.SelectedDocument.Text;
                _Document.Text = newObjText;

            });
            return _CurrentInstance;
        }
    }
}
