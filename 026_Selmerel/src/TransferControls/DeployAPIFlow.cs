/*
 * A command that opens the API flow deployment dialog for the selected RDataflow document, after
 * save and catalog checks.
 */
using System;
using System.Windows;
using Selmerel.IDE;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using DataTransfer = Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class DeployAPIFlow : ApiFlowCommandBase
    {
        public DeployAPIFlow()
        {
            Name = "DeployAPIFlow";
            Descriptor = Localizable.Commands.DeployAPIFlow;
            var image = IconManager.GetImage(Localizable.Images.DeployApi);
            ImageSource menuImage = image;
            ToolbarImage = image;
            MenuImage = menuImage;
        }

        /// <summary>
        /// Returns if Command is Enabled or Not
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Enabled only when the base allows it and CanShowDeploy finds an RDataflow window
                // that either has no instance yet or has at least one action.
                return base.Enabled && CanShowDeploy();
            }
        }

        /// <summary>
        /// Performs the main task of the command
        /// </summary>
        protected override void Perform()
        {
            try
            {
                // Each guard returns without opening the dialog: the first when IsDocumentSaved is
                // false, the next when CheckEnabledForCatalog is true.
                if (!_Verifier.IsDocumentSaved(IdeManager.Instance.SelectedDocument.FileName))
                    return;

                if (_Verifier.CheckEnabledForCatalog(IdeManager.Instance.SelectedDocument.FileName))
                    return;

                // The cast throws if the instance is not an RDataflowDocument. That error, like
                // any other exception in this block, is shown in an error box.
                var _Document = (RDataflowDocument)GetDocument();
                var window = new FormDeployApiFlowWPF
                {
                    CurrentDocument = _Document,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                window.ShowDialog();

            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }

        }
    }
}
