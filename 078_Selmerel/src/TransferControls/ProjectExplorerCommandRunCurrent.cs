/*
 * Starts a current regression over every flow in the project, following the same steps as the
 * baseline command but with RegressionType.Current. The steps are: check that both directories
 * exist and differ, and ask before clearing existing current output. Then gather all flows, pass
 * them to RunAndMonitorRegression and report the start. CPException is shown to the user.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandRunCurrent : ProjectExplorerRegressionCommandBase
    {
        public ProjectExplorerCommandRunCurrent()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandRunCurrent;
            MenuImage = IconManager.GetImage(Localizable.Images.Run16);
            ToolbarImage = MenuImage;
        }

        protected override void Perform()
        {
            var regressionHelper = new RegressionHelper(Controller.Project.RegressionProperties);

            // Must be set before DirectoryEmpty and DeleteDirectories, which receive it as their
            // target.
            RegressionType = RegressionType.Current;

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

                // With existing output, No cancels the whole run and Yes deletes the current
                // directories first.
                if (!regressionHelper.DirectoryEmpty(RegressionType))
                {
                    var msg = InfoBoxWPF.ShowYesNo(Localizable.Messages.RegressionCurrentFilesAlreadyExist.Text);

                    if (msg == MessageBoxResult.No)
                        return;

                    regressionHelper.DeleteDirectories(RegressionType);
                }

                var fileList = new RegressionFileFilters(Controller.Project).GetAllFlowsToProcess();

                RunAndMonitorRegression(fileList);

                // A fixed literal message, unlike the localized messages used elsewhere.
                InfoBoxWPF.ShowMessage("Regression Current Started.");
            }
            catch (CPException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }
}
