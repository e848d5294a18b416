/*
 * Lets the user pick one or more deployment files and imports them through the deployment control
 * asynchronously. Any error is shown in a message box.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Localization;

using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DeploymentControlCommandImportDataDeploymentControl : DataModelDeploymentControlCommandBase
    {
        public DeploymentControlCommandImportDataDeploymentControl()
        {
            Descriptor = Localizable.Commands.DeploymentCommandImportDeployment;
            MenuImage = IconManager.GetImage(Localizable.Images.Open16_Image);
            ToolbarImage = MenuImage;
            IsAsync = true;
        }

        public override bool PopupEnabled => DeploymentControl != null && !IsServerDown();

        public override bool Enabled => PopupEnabled;

        protected override async Task PerformAsync()
        {
            // The picker is filtered to JSON or XML deployment files.
            var filesToRead = GetFilesToRead(Localizable.Strings.DeploymentFiles, Core.FileType.JsonOrXmlFile, "_FileOpenDefaltTag");
            // Both null and an empty array stand for a cancelled pick, and the method returns
            // before any import starts.
            if (filesToRead == null || filesToRead.Length == 0)
            {
                return;
            }

            try
            {
                // Awaiting inside the try lets faults from the import task reach the catch below.
                await DeploymentControl.ImportDeployments(filesToRead);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
