/*
 * Shows deployment-config details: a non-null config builds a matching child control alone in the
 * navigation panel, and RefreshItemAsync later reapplies the config to that child on a background
 * thread, showing failures in an error box.
 */
using System;
using System.Threading.Tasks;
using QuaneniaSoftware.UIStudio.NavigationBar;
using Selmerel.BaseControls;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.SchedulerUI;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public partial class DepConfigDeployedControl : BaseUserControl, IProvidesIdentifier
	{
		private DepConfigDeployedControlBase DeployedControl;
		private DeploymentConfigBase         _DeploymentConfig;

		public DeploymentConfigBase DeploymentConfig
		{
			get { return _DeploymentConfig; }
			// Assigning null keeps the current child; each non-null assignment replaces it.
			set
			{
				_DeploymentConfig = value;

				if (_DeploymentConfig != null)
				{
					CreateDeployedControl();
				}
			}
		}

		/// <summary>
		/// Valid only after a non-null config has created the child.
		/// </summary>
		public string Id => DeployedControl.Id;

		public DepConfigDeployedControl()
		{
			InitializeComponent();
		}

		public async Task RefreshItemAsync()
		{
			if (DeployedControl == null)
			{
				return;
			}

			try
			{
				await Task.Run(() => DeployedControl.DeploymentConfig = DeploymentConfig);
			}
			catch (Exception e)
			{
				InfoBox.ShowError(e);
			}
		}

		private void CreateDeployedControl()
		{
			// Only RestAPI is handled; other types throw before the panel changes, so the previous
			// child stays shown.
			if (DeploymentConfig.ConfigType == DeploymentConfigType.RestAPI)
			{
				DeployedControl      = new DepConfigDeployedControlRestApi();
				DeployedControl.Dock = System.Windows.Forms.DockStyle.Fill;
			}
			else
			{
				throw new Exception("Control not created yet for the specified deployment config.");
			}

			AddControl();
		}

		private void AddControl()
		{
			navigationBarPanelDepDetails.Controls.Clear();
			navigationBarPanelDepDetails.Controls.Add(DeployedControl);
		}
	}
}
