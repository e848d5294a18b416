/*
 * Starts a current regression for the flows under the selected folder. It validates the regression
 * directories and asks before deleting existing current output for the folder's relative path.
 * Flows are gathered with GetFlowsToProcess, and the start message comes before
 * RunAndMonitorRegression is called. A CPException from any step is shown to the user.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandRunCurrentFolder : ProjectExplorerRegressionCommandBase
    {
        public ProjectExplorerCommandRunCurrentFolder()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandRunCurrent;
            MenuImage = IconManager.GetImage(Localizable.Images.Run16);
            ToolbarImage = MenuImage;
        }

        protected override void Perform()
        {
            var regressionHelper = new RegressionHelper(Controller.Project.RegressionProperties);

            RegressionType = RegressionType.Current;

            var item = CurrentItem;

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
                
                // The relative folder path only scopes the existence check and the cleanup; flow
                // selection comes from the filters.
                var relativeDirPath = item.GetItemPath();

                if (regressionHelper.DirectoryContains(relativeDirPath, RegressionType))
                {
                    var msg = InfoBoxWPF.ShowYesNo(Localizable.Messages.RegressionCurrentFilesAlreadyExistForItem.Text);

                    if (msg == MessageBoxResult.No)
                        return;

                    regressionHelper.DeleteDirectoryForItem(relativeDirPath, RegressionType);
                }

                var fileList = new RegressionFileFilters(Controller.Project).GetFlowsToProcess(item);

                // Displayed before the run is handed to RunAndMonitorRegression, so it precedes
                // any CPException the run raises.
                InfoBoxWPF.ShowMessage(Localizable.Messages.RegressionCurrentStarted.Text);

                RunAndMonitorRegression(fileList);
            }
            catch (CPException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }
}
