/*
 * Starts a baseline regression over every flow in the project. Perform first requires that the
 * baseline and current directories both exist and are different. If baseline output already
 * exists, it asks before deleting it. It then gathers all flows through RegressionFileFilters,
 * runs them with RunAndMonitorRegression and reports that the run started. Any CPException from
 * these steps is shown to the user rather than propagated.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Versioning;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandRunBaseline : ProjectExplorerRegressionCommandBase
    {
        public ProjectExplorerCommandRunBaseline()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandRunBaseline;
            MenuImage = IconManager.GetImage(Localizable.Images.Run16);
            ToolbarImage = MenuImage;
        }

        protected override void Perform()
        {
            var regressionHelper = new RegressionHelper(Controller.Project.RegressionProperties);

            // Set before the checks, because DirectoryEmpty and DeleteDirectories below take
            // RegressionType and must receive Baseline.
            RegressionType = RegressionType.Baseline;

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

                // Answering No leaves the existing files in place and starts nothing. Yes deletes
                // them before any flow runs.
                if (!regressionHelper.DirectoryEmpty(RegressionType))
                {
                    var msg = InfoBoxWPF.ShowYesNo(Localizable.Messages.RegressionBaselineFilesAlreadyExist.Text);

                    if (msg == MessageBoxResult.No)
                        return;

                    regressionHelper.DeleteDirectories(RegressionType);
                }

                var fileList = new RegressionFileFilters(Controller.Project).GetAllFlowsToProcess();

                RunAndMonitorRegression(fileList);

                // Shown only after RunAndMonitorRegression returns; a CPException from the run
                // skips it.
                InfoBoxWPF.ShowMessage(Localizable.Messages.RegressionBaselineStarted.Text);
            }
            catch (CPException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }
}
