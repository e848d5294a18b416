/*
 * Repairs project file paths for Linux on a background thread and writes progress into the
 * "Project" output category. Perform activates that category on the invoking thread and starts
 * PerformRepairPath on a new thread. That thread clears the category and, when a project is open,
 * handles its Progress events with WriteOutput while RepairFilePathsForLinux runs.
 */
using System;

using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Versioning;

using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	class ProjectExplorerCommandRepairFilePathsForLinux : ProjectExplorerFolderCommandBase
	{
		public ProjectExplorerCommandRepairFilePathsForLinux()
		{
			Descriptor = Commands.ProjectExplorerCommandRepairFilePathsForLinux;
            var image = IconManager.GetImage(Images.Linked16);
            MenuImage = image;
            ToolbarImage = image;
		}

        /// <summary>
        /// Assigned in Perform before the worker thread starts; the worker and WriteOutput depend
        /// on that order.
        /// </summary>
        private IOutputWindow _OutputWindow;

		protected override void Perform()
		{
            try
            {
                _OutputWindow = IdeManager.Instance.OutputWindow;
                _OutputWindow.MakeActive("Project");

                System.Threading.Thread thread = new System.Threading.Thread(PerformRepairPath);
                thread.Start();
                
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
		}

        private void PerformRepairPath()
        {
            try
            {
                // Clearing happens on the worker thread, after the category was made active in
                // Perform.
                _OutputWindow.Clear("Project");

                if (Controller.Project != null)
                {
                    Controller.Project.Progress += WriteOutput;
                    Controller.Project.RepairFilePathsForLinux();
                    Controller.Project.Progress -= WriteOutput;
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void WriteOutput(RepairPathEventArgs args)
		{
			_OutputWindow.Add("Project", args.Message);
		}
	}
}
