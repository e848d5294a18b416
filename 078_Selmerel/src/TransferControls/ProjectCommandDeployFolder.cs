/*
 * Deploys all files in the selected project folder as one deployment. Perform shows the deploy
 * dialog and builds a deployment named from it. It collects the folder's file paths, runs the
 * orchestrator on a worker thread and then refreshes the browsers. Unlike the single-file deploy,
 * it sets no user config file.
 */
using System;
using Selmerel.IDE;
using Selmerel.Versioning;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Threading.Tasks;
using Selmerel.TransferFlowUI;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
	internal class ProjectCommandDeployFolder : ProjectCommandDeployBase
	{
		#region Constructors (1)

		public ProjectCommandDeployFolder()
		{
			Descriptor = Localizable.Commands.ProjectCommandDeployFolder;
		}

		#endregion Constructors

		#region Overriden Methods (2)

		protected override bool CanEnable() { return CurrentItem is ProjectItemFolder; }

		protected override async void Perform()
		{
			try
			{
				var frm = new FormDeployProjectWPF()
				{
					Title = Localizable.Commands.ProjectCommandDeployFolder.MenuItemText,
					Width = 600,
					Height = 220
				};
                var result = frm.ShowDialog();
                if (result == false)
					return;

                var orchestrator = new DeploymentOrchestrator();
				var deployment = orchestrator.SetDeploymentInitialInfo(frm.DeploymentName);
				// ToArray fixes the path list on the UI thread before the lambda runs on the
				// worker.
				var files = GetFilePaths().ToArray();

				await Task.Run(() => orchestrator.DeployArtifact(deployment, files, true, VerifyDeployment));
                RefreshServerAndDataSourceBrowsers(deployment);
            }
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		#endregion Overriden Methods

		#region Methods (2)

		private ProjectItemFolder SelectedFolder => (ProjectItemFolder)CurrentItem;

		/// <summary>
		/// An empty folder throws with a localized message. Perform's catch then shows it as an
		/// error, after the dialog has already been accepted.
		/// </summary>
		private ICollection<string> GetFilePaths()
		{
			var paths = Project.Current.GetFilePaths(SelectedFolder);
			if (!paths.Any())
				throw new Exception(Localizable.Strings.NoFilesToDeploy);
			return paths;
		}

		#endregion Methods
	}
}
