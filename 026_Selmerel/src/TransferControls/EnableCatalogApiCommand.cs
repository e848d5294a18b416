/*
 * A command that enables the selected API flow for the catalog. It first checks that a project is
 * open and that the flow is not already publishable. It then runs the enable step on a background
 * task.
 */
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using DataTransfer = Selmerel.Transfer;
using System.Threading.Tasks;
using System;
using System.Windows.Media;

namespace Selmerel.TransferControls
{
    public class EnableCatalogApiCommand : ApiFlowCommandBase
    {
        public EnableCatalogApiCommand()
        {
            Name = "EnableFlowForCatalog";
            Descriptor = Localizable.Commands.EnableFlowForCatalog;
            var image = IconManager.GetImage(Localizable.Images.CatalogActive);
            ImageSource menuImage = image;
            ToolbarImage = image;
            MenuImage = menuImage;
        }

        /// <summary>
        /// Read afresh from the IDE's selected document on every use.
        /// </summary>
        private string _CurrFlowFilePath => IdeManager.Instance.SelectedDocument.FileName;

        public override bool Enabled
        {
            get
            {
                // Besides the deploy conditions, the file must also belong to a project.
                return base.Enabled && CanShowDeploy() && DeploymentCommandsHandler.IsInProject(IdeManager.Instance.SelectedDocument.FileName);
            }
        }

        protected override void Perform()
        {
            try
            {
                _Verifier.ThrowIfProjectIsNotOpen(_CurrFlowFilePath);
                
                AddCatalog();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
        private void AddCatalog()
        {
            // The path is captured before the task starts, so the background work uses it even if
            // the selection changes meanwhile.
            string filePath = _CurrFlowFilePath;

            if (_Verifier.IsDocumentPublishableToCatalog(_CurrFlowFilePath))
            {
                InfoBoxWPF.ShowValidation(Localizable.Messages.CatalogAlreadyPresent.Text);

                return;
            }

            // The task is not awaited, so exceptions from EnableForCatalog do not reach the catch
            // block in Perform.
            Task.Run(() =>
            {
                _Verifier.EnableForCatalog(filePath);
            });
        }
    }
}
