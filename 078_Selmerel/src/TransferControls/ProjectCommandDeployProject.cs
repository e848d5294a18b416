/*
 * Deploys the whole project through DeploymentOrchestratorProject. Perform shows the deploy dialog
 * and copies the entered name and config file into a new deployment. It runs DeployProject on a
 * worker thread with verification turned off, then refreshes the server and data-source browsers.
 * Any exception is shown in an error box.
 */
using System;
using Selmerel.IDE;
using Selmerel.TransferFlowUI;
using System.Threading.Tasks;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
	internal class ProjectCommandDeployProject : ProjectCommandDeployBase
	{
		#region Constructors (1)

		public ProjectCommandDeployProject()
		{
			Descriptor = Localizable.Commands.ProjectCommandDeployProject;
			ToolbarImage = IconManager.GetImage(Localizable.Images.DeployToServer);
		}

		#endregion Constructors

		#region Overriden Methods (2)

		/// <summary>
		/// This drops the base class's catalog-node test, so the command is available whatever node
		/// is selected, as long as a project is open and the server is not down.
		/// </summary>
		public override bool Enabled
		{
			get { return Controller.Project != null && !IsServerDown() && CanEnable(); }
		}

		protected override bool CanEnable() { return true; }

		#endregion Overriden Methods

		protected override bool VerifyDeployment => false;

		protected override async void Perform()
		{
			try
			{
				var frm = new FormDeployProjectWPF()
				{
					Title = Localizable.Commands.ProjectCommandDeployProject.MenuItemText,
					Width = 600,
					Height = 220
				};
                var result = frm.ShowDialog();
                if (result == false)
					return;

                var orchestrator = new DeploymentOrchestratorProject();
				var deployment = orchestrator.SetDeploymentInitialInfo(frm.DeploymentName);
				deployment.UserConfigFilePath = frm.DeploymentConfigFile;
				await Task.Run(() => orchestrator.DeployProject(deployment, VerifyDeployment));
                RefreshServerAndDataSourceBrowsers(deployment);
            }
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
	}
}
