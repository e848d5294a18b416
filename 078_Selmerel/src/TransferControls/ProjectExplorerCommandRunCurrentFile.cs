/*
 * Starts a current regression for the single selected file. After the two directory checks,
 * existing current output under the item's relative path is offered for deletion. Unlike the
 * baseline commands, the start message here is shown before RunAndMonitorRegression is called with
 * a one-element list holding the file's full project path. CPException is shown instead of
 * propagating.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandRunCurrentFile : ProjectExplorerRegressionCommandBase
    {
        public ProjectExplorerCommandRunCurrentFile()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandRunCurrent;
            MenuImage = IconManager.GetImage(Localizable.Images.Run16);
            ToolbarImage = MenuImage;
        }

        protected override void Perform()
        {        
            var regressionHelper = new RegressionHelper(Controller.Project.RegressionProperties);
            RegressionType = RegressionType.Current;
            // Captured before the try block so every later step uses the same selection.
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
                
                // Relative path for the per-item checks; the run uses the full path from GetPath
                // below.
                var relativeDirPath = file.GetItemPath();

                if (regressionHelper.DirectoryContains(relativeDirPath, RegressionType))
                {
                    var msg = InfoBoxWPF.ShowYesNo(Localizable.Messages.RegressionCurrentFilesAlreadyExistForItem.Text);

                    if (msg == MessageBoxResult.No)
                        return;

                    regressionHelper.DeleteDirectoryForItem(relativeDirPath, RegressionType);
                }

                var filePath = Controller.Project.GetPath(file);

                // Shown before the run starts, so the message appears even if
                // RunAndMonitorRegression then throws a CPException.
                InfoBoxWPF.ShowMessage(Localizable.Messages.RegressionCurrentStarted.Text);

                // One-element list, so only the selected file is run and monitored.
                RunAndMonitorRegression(new() { filePath });
                
            }
            catch (CPException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }
}
