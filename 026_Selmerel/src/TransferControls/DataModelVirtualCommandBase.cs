/*
 * Supplies shared state and checks for commands that act on a virtual data model diagram. The
 * command is tied to the virtual document type and reaches the diagram's flow document through the
 * active view. It is enabled only when the base allows it and that view is a data model diagram
 * view. Derived commands call VerifyDocument or CheckAndSave to make sure the model is saved
 * before deploying, and MonitorDeployment to show a trace session in the transfer progress window.
 */
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using System.Windows;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.TransferControls
{
    public abstract class DataModelVirtualCommandBase : DocumentSpecificCommandBase
    {
        protected DataModelVirtualCommandBase()
        {
            Category = "VirtualDataModel";
        }

        protected override Type FlowDocumentType => typeof(DataModelDocumentVirtual);

        public DataModelDocumentBase DataModelDocument
        {
            // Yields null rather than throwing when there is no data model view or that view has
            // no diagram document.
            get { return DataFlowView?.DataModelDiagramDocument?.FlowDocument; }
        }

        public FlowDocumentItemAction Action
        {
            get;
            set;
        }

        /// <summary>
        /// Null when the current diagram view is not a data model view, which makes Enabled false.
        /// </summary>
        public DiagramViewDataModelBaseWpf DataFlowView => DiagramView as DiagramViewDataModelBaseWpf;
        public override bool PopupEnabled => true;

        public override bool Enabled => base.Enabled && DataFlowView != null;

        /// <summary>
        /// Throws a localized CPException when the model has unsaved changes, so a deployment step
        /// that calls it stops before using unsaved content; unlike CheckAndSave it offers no
        /// chance to save.
        /// </summary>
        public void VerifyDocument()
        {
            if (DataModelDocument.CheckIfDirty())
            {
                throw new CPException(Selmerel.Localization.Localizable.Messages.PleaseSaveVirtualModelBeforeDeploying.Text);
            }
        }

        /// <summary>
        /// Registers the trace session with the job monitoring control inside the
        /// TransferProgressAndLog window, then activates that window; the cast requires that
        /// window's inner control to be a JobMonitoringTabControl.
        /// </summary>
        public static void MonitorDeployment(long traceSessionId, string title, string toolTip)
        {
            var monitoringTabControl = (JobMonitoringTabControl)IdeManager.Instance.GetDockableWindowInnerControl("TransferProgressAndLog");
            monitoringTabControl.AddTraceProcess(traceSessionId, title, toolTip);
            IdeManager.Instance.ActivateDockableWindow("TransferProgressAndLog", false);
        }

        protected ClusterInfo GetCurrentToolbarCluster()
        {
            // Null when no server is set.
            return Server?.ClusterInfo;
        }

        /// <summary>
        /// Returns true only when the model at filePath is open, opening it if needed, and has no
        /// unsaved changes, saving first if the user answers Yes; returns false for an empty path,
        /// a file that does not open, or a No answer.
        /// </summary>
        protected bool CheckAndSave(string filePath)
        {
            var openDocuments = IdeManager.Instance.GetDocuments();
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }
            DocumentWindowDataModelBaseWpf documentWithSameFileName = null;
            var isOpen = false;
            // Takes the first open document whose file name matches exactly and which is a data
            // model window.
            foreach (var document in openDocuments)
            {
                if (document.FileName == filePath & document is DocumentWindowDataModelBaseWpf)
                {
                    isOpen = true;
                    documentWithSameFileName = (DocumentWindowDataModelBaseWpf)document;
                    break;
                }
            }
            if (!isOpen)
            {
                // Opens the file when no matching window is already open; the cast requires the
                // opened document to be a data model window.
                documentWithSameFileName = (DocumentWindowDataModelBaseWpf)IdeManager.Instance.CreateFileDocumentAndOpen(filePath);
            }

            // Covers a file that could not be opened.
            if (documentWithSameFileName == null)
            {
                return false;
            }

            if (documentWithSameFileName.IsDirty)
            {
                // Yes saves and lets the caller continue; any other answer aborts.
                var messageResult = InfoBoxWPF.ShowYesNo(Localizable.Messages.PleaseSaveVirtualModelBeforeDeployingDoYouWishToSave.Text);
                if (messageResult == MessageBoxResult.Yes)
                {
                    documentWithSameFileName.Save();
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
    }
}
