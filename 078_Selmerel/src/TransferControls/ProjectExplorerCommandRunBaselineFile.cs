/*
 * Starts a baseline regression for the single selected file. The directory checks match the
 * whole-project command. The existing-output check, however, works on the item's relative path, so
 * only that item's baseline directory is offered for deletion. The file's full project path is
 * then passed alone to RunAndMonitorRegression, and the start is reported afterwards. CPException
 * raised on the way is shown to the user.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Versioning;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandRunBaselineFile : ProjectExplorerRegressionCommandBase
    {
        public ProjectExplorerCommandRunBaselineFile()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandRunBaseline;
            MenuImage = IconManager.GetImage(Localizable.Images.Run16);
            ToolbarImage = MenuImage;
        }

        protected override void Perform()
        {
            var regressionHelper = new RegressionHelper(Controller.Project.RegressionProperties);

            RegressionType = RegressionType.Baseline;

            // Read once before the try block, so every later step uses the same selection.
            var file = CurrentItem;

            try
            {
                if (!regressionHelper.BaselineAndCurrentDirectoryExist())
                {
                    ShowRegressionPropertiesNotConfiguredMessage();

                    return;
                }

                if (regressionHelper.BaselineAndCurrentDirectorySame())
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.RegressionDirectoriesSame.Text);

                    return;
                }
                
                // The relative item path drives DirectoryContains and DeleteDirectoryForItem. The
                // run itself uses the full path from Controller.Project.GetPath.
                var relativeDirPath = file.GetItemPath();

                if (regressionHelper.DirectoryContains(relativeDirPath, RegressionType))
                {
                    var msg = InfoBoxWPF.ShowYesNo(Localizable.Messages.RegressionBaselineFilesAlreadyExistForItem.Text);

                    if (msg == MessageBoxResult.No)
                        return;

                    // Deletes only this item's baseline directory and leaves other items' baseline
                    // output untouched.
                    regressionHelper.DeleteDirectoryForItem(relativeDirPath, RegressionType);
                }

                var filePath = Controller.Project.GetPath(file);

                // A one-element list, so exactly one flow is run and monitored.
                RunAndMonitorRegression(new() { filePath });

                InfoBoxWPF.ShowMessage(Localizable.Messages.RegressionBaselineStarted.Text);
            }
            catch (CPException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }
}
