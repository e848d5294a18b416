/*
 * Project-explorer command that launches the REST API import wizard and reports any exception from
 * the wizard in an error box instead of letting it escape.
 */
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.WindowsControls;
using System;
using System.Windows;
using System.Windows.Media;

namespace Selmerel.TransferControls
{
    class ProjectExplorerImportNewRestApi : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerImportNewRestApi()
        {
            Descriptor = Localizable.Commands.RestClientProjectExplorerImportNewRestApi;
            // The medium blue variant of the import icon is used as both the toolbar image and the
            // menu image.
            ImageSource image = IconManager.GetImage(Localizable.Images.ApiImport, Core.ImageMode.MediumBlue);
            object menuImage = image;
            ToolbarImage = image;
            MenuImage = menuImage;
        }

        protected override void Perform()
        {
            try
            {
                ApiBrowserBuilder.RunImportApiWizard();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }

        }
    }
}
