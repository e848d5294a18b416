/*
 * Exports the deployments selected in the deployment control to a folder the user picks, then
 * shows a success message or the caught exception. The command is enabled only while at least one
 * deployment is selected.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DeploymentCommandExportVirtualDeployment : VirtualModelDeploymentCommandBase
    {
        public DeploymentCommandExportVirtualDeployment()
        {
            Descriptor = Localizable.Commands.DeploymentCommandExportDeployment;
            ToolbarImage = MenuImage
                = IconManager.GetImage(Localizable.Images.Deploy_2);
        }

        public override bool PopupEnabled
        {
            get
            {
                // When DeploymentControl is null, the lifted comparison null > 0 is false, so the
                // command stays disabled.
                return DeploymentControl?.SelectedDeploymentCount > 0;
            }
        }

        public override bool Enabled
        {
            get { return PopupEnabled; }
        }

        protected override void Perform()
        {
            var folderName = GetDirectory(null);

            // A null or empty result from GetDirectory ends the command without exporting and
            // without any message.
            if (string.IsNullOrEmpty(folderName))
            {
                return;
            }

            try
            {
                DeploymentControl.ExportDeployments(folderName);
                InfoBox.ShowMessage(Localizable.Strings.FileExportedSuccessfully);
            }
            catch (System.Exception e)
            {
                InfoBox.ShowError(e);
            }
        }
    }
}
