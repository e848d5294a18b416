/*
 * Lets the user pick a destination format and directory in a modal dialog. The choice is written
 * into the open project's regression properties, and the project is then saved silently. Any
 * exception from the dialog or the save is shown in an error box instead of propagating.
 */
using System;
using System.Windows;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    internal class ProjectExplorerCommandSetRegressionFlowOutputDirectory : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerCommandSetRegressionFlowOutputDirectory()
        {
            Descriptor = Commands.ProjectExplorerCommandSetRegressionFlowOutputDirectory;
            var image = IconManager.GetImage(Images.Reverse);
            ToolbarImage = MenuImage = image;
        }

        protected override void Perform()
        {
            try
            {
                CreateFormAndChangeDestinations();
            }
            catch
                (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
        private void CreateFormAndChangeDestinations()
        {
            var formChangeAllDestinationsWpf = new FormChangeAllDestinationsWpf
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            formChangeAllDestinationsWpf.ShowDialog();
            // Reading Value means the command continues only when the dialog returned true. A
            // cancelled dialog returns here and leaves the project unchanged.
            if (!formChangeAllDestinationsWpf.DialogResult.Value)
                return;

            ChangeAllFlowDestinations(formChangeAllDestinationsWpf.DestinationFormat,
                formChangeAllDestinationsWpf.DestinationPath);
        }
        private void ChangeAllFlowDestinations(DestinationFormat format, FilePath destinationDirectory)
        {
            // With no open project, the user's choice is discarded without a message.
            if (Controller.Project is null)
            {
                return;
            }

            Controller.Project.RegressionProperties.FlowDestinationsDirectory = destinationDirectory;
            // Only SeparateFolders sets this flag to true; every other format clears it.
            Controller.Project.RegressionProperties.SeparateDestinationDirectories =
                format == DestinationFormat.SeparateFolders;
            Controller.SaveProjectSilently();
        }
    }
}
