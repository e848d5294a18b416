/*
 * Starts a baseline regression for the flows under the selected folder. After the directory
 * checks, any existing baseline output for the folder's relative path is deleted, but only if the
 * user agrees. RegressionFileFilters.GetFlowsToProcess then picks the folder's flows, and
 * RunAndMonitorRegression runs them before the start message appears. CPException is shown instead
 * of propagating.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Versioning;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandRunBaselineFolder : ProjectExplorerRegressionCommandBase
    {
        public ProjectExplorerCommandRunBaselineFolder()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandRunBaseline;
            MenuImage = IconManager.GetImage(Localizable.Images.Run16);
            ToolbarImage = MenuImage;
        }

        protected override void Perform()
        {
            var regressionHelper = new RegressionHelper(Controller.Project.RegressionProperties);

            RegressionType = RegressionType.Baseline;

            var folder = CurrentItem;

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

                // The relative folder path selects which baseline directory is checked and
                // cleared. The flows to run come separately from the filters below.
                var relativeDirPath = folder.GetItemPath();

                if (regressionHelper.DirectoryContains(relativeDirPath, RegressionType))
                {
                    var msg = InfoBoxWPF.ShowYesNo(Localizable.Messages.RegressionBaselineFilesAlreadyExistForItem.Text);

                    // Declining stops the command before any flow is gathered or started.
                    if (msg == MessageBoxResult.No)
                        return;

                    regressionHelper.DeleteDirectoryForItem(relativeDirPath, RegressionType);
                }

                // Flow selection is left to RegressionFileFilters. The folder's own path only
                // governs the cleanup above.
                var fileList = new RegressionFileFilters(Controller.Project).GetFlowsToProcess(folder);

                RunAndMonitorRegression(fileList);

                InfoBoxWPF.ShowMessage(Localizable.Messages.RegressionBaselineStarted.Text);
            }
            catch (CPException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }
}
