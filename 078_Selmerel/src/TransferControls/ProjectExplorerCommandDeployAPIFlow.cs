/*
 * Deploys one API flow from the project explorer. The selected file's project path is checked and
 * loaded as a dataflow document, which is then handed to a modal deploy window centred on screen.
 * Any exception from loading or from the window ends in an error box rather than escaping the
 * command.
 */
namespace Selmerel.TransferControls
{
    using Core;
    using Selmerel.DataTransfer;
    using System;
    using Transfer;
    using Transfer.Dataflow;
    using WindowsControls;
    using Localization;
    using System.Linq;
    using Versioning;

    internal class ProjectExplorerCommandDeployAPIFlow : ProjectExplorerFileCommandBase
    {
        public ProjectExplorerCommandDeployAPIFlow()
        {
            this.Descriptor = Localizable.Commands.DeployAPIFlow;

            var image = IconManager.GetImage(Localizable.Images.DeployApi);

            this.MenuImage = image;
            this.ToolbarImage = image;
        }

        protected override void Perform()
        {
            try
            {
                var doc = GetDocument();

                if (doc == null)
                {
                    return;
                }

                var form = new TransferFlowUI.FormDeployApiFlowWPF()
                {
                    CurrentDocument = doc,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
                };

                form.ShowDialog();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Returns null, so Perform stops quietly, in three cases: the document is not saved, the
        /// catalog check returns true, or the loaded file is not an RDataflowDocument, since the
        /// cast uses as.
        /// </summary>
        private RDataflowDocument GetDocument()
        {
            var path = ProjectController.Instance.Project.GetPath(this.CurrentItem as ProjectItemFile);
            if (!new DeploymentCommandsHandler().IsDocumentSaved(path))
            {
                return null;
            }

            if (new DeploymentCommandsHandler().CheckEnabledForCatalog(path))
            {
                return null;
            }

            // When JaldaLinContext.ProjectController is null, the null-conditional passes a null
            // project context to Load.
            return FlowDocument.Load(path, JaldaLinContext.ProjectController?.GetProjectContext())
                as RDataflowDocument;
        }

        /// <summary>
        /// True only when the document passes GetDocument and holds at least one action; each call
        /// reloads the file.
        /// </summary>
        private bool IsEnable()
        {
            var currentDoc = GetDocument();
            return currentDoc != null && currentDoc.Actions.Any();
        }
    }
}
