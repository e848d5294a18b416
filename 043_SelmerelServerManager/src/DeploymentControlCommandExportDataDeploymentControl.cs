/*
 * Writes the selected deployments to a location the user chooses, then reports success, or the
 * exception, in a message box.
 */
using System;
using Selmerel.Localization;

using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DeploymentControlCommandExportDataDeploymentControl : DataModelDeploymentControlCommandBase
    {    
        public DeploymentControlCommandExportDataDeploymentControl()
        {
            Descriptor = Localizable.Commands.DeploymentCommandExportDeployment;
            MenuImage = IconManager.GetImage(Localizable.Images.Deploy_2);
            ToolbarImage = MenuImage;
        }

        /// <summary>
        /// With no control, the lifted comparison null &gt; 0 is false, so the command is disabled;
        /// the server state is not checked.
        /// </summary>
        public override bool PopupEnabled => DeploymentControl?.SelectedDeploymentCount > 0;

        public override bool Enabled => PopupEnabled;

        protected override void Perform()
        {
            var filePath = GetDirectory(null, Core.FileUsage.Write);

            // A null or empty result means no location was chosen, so nothing is exported and no
            // message appears.
            if (string.IsNullOrEmpty(filePath))
                return;

            try
            {
                DeploymentControl.ExportDeployments(filePath);

                // Reached only if ExportDeployments returned without throwing.
                InfoBoxWPF.ShowMessage(Localizable.Strings.FileExportedSuccessfully);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
