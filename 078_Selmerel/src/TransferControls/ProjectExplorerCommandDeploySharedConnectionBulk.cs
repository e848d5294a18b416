/*
 * Checks that a selected project folder holds shared connection files and then shows the bulk
 * deployment preferences window. When the folder holds none, a localized message is thrown. A
 * non-folder selection fails the cast, and every exception, including the empty-folder one, is
 * reported in an error box.
 */
namespace Selmerel.TransferControls
{
    using Selmerel.TransferFlowUI;
    using System;
    using Core;
    using WindowsControls;
    using Localization;
    using Versioning;

    internal class ProjectExplorerCommandDeploySharedConnectionBulk : ProjectExplorerFileCommandBase
    {
        public ProjectExplorerCommandDeploySharedConnectionBulk()
        {
            this.Descriptor = Localizable.Commands.DeploySharedConnectionBulk;

            var image = IconManager.GetImage(Localizable.Images.DeployApi);

            this.MenuImage = image;
            this.ToolbarImage = image;
        }

        protected override void Perform()
        {
            try
            {
                var itemFolder = (ProjectItemFolder)CurrentItem;

                // Do not proceed to create form if no connections to deploy
                if (Versioning.Project.Current.GetApisWithFolderName(itemFolder, FileType.SharedConnection).Count == 0)
                {
                    // Thrown before the window is built, so an empty folder never shows the form.
                    throw new Exception(Localizable.Strings.NoConnectionsToDeploy);
                }

                var form = new FormDeployBulkApisWPF();

                // Show deployment preferences form
                if (form.ShowDialog() == false)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
