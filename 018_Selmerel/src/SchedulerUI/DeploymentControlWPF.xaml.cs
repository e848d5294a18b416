using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.ScheduleUI;

namespace Selmerel.SchedulerUI
{
	/// <summary>
	/// Lists the deployments of the current server and edits the selected one: the list on the left,
	/// the settings of the current deployment on the right, each with its toolbar.
	/// </summary>
	public partial class DeploymentControlWPF : BaseUserControlWPF
	{
		public Deployment _CurrentDeployment;

		public DeploymentControlWPF()
		{
			InitializeComponent();
			if (DesignMode) return;
			BuildToolbars();
			deploymentListControl1.DeploymentControl = this;
			deploymentListControl1.OnDeploymentSelectionChanged += DeploymentListControl1_OnDeploymentSelectionChanged;
		}

		public ClusterInfo ClusterInfo { get; set; }

		public bool IsDeploying { get; private set; }

		public bool IsRefreshing { get; private set; }

		public int SelectedDeploymentCount => deploymentListControl1.SelectedDeploymentCount;

		private void DeploymentListControl1_OnDeploymentSelectionChanged(Deployment deployment)
		{
			_CurrentDeployment = deployment;
			deploymentSettingsControl1.CurrentDeployment = deployment;
		}

		private void BuildToolbars()
		{
			var builder = new DeploymentToolbarBuilder(this);
			builder.BuildToolbar(SelmerelToolbarList);
			builder.BuildItemToolbar(SelmerelToolbarItem);
		}

		public void RefreshToolBars()
		{
			IdeManager.Instance.RefreshEnabledDisabled(SelmerelToolbarList.CommandLinks);
			IdeManager.Instance.RefreshEnabledDisabled(SelmerelToolbarItem.CommandLinks);
		}

		/// <summary>
		/// No command runs against the list while it is being reloaded or a deployment is being saved.
		/// </summary>
		public bool CanPerformCommand()
		{
			return !IsRefreshing && !IsDeploying;
		}

		/// <summary>
		/// Reloads the deployments from the server; a refresh already running is not started again.
		/// </summary>
		public async Task RefreshItemAsync()
		{
			if (IsRefreshing) return;
			IsRefreshing = true;
			try
			{
				await deploymentListControl1.LoadDeployments();
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
			finally
			{
				IsRefreshing = false;
			}
		}

		/// <summary>
		/// Appends an unsaved deployment to the list and selects it; it reaches the server on save.
		/// </summary>
		public void AddNewDeployment()
		{
			var deployment = new Deployment();
			if (deploymentListControl1.Deployments == null)
			{
				deploymentListControl1.Deployments = new ObservableCollection<Deployment> { deployment };
			}
			else
			{
				deploymentListControl1.Deployments.Add(deployment);
			}

			deploymentListControl1.SelectDeployment(deployment);
		}

		/// <summary>
		/// Validates the current deployment against the listed ones, saves it on the server and
		/// reselects it after the list is reloaded.
		/// </summary>
		public async Task SaveCurrentDeployment()
		{
			var deployment = _CurrentDeployment;
			if (deployment == null) return;

			var deployments = deploymentListControl1.Deployments?.ToArray() ?? Array.Empty<Deployment>();
			if (!new DeploymentValidator(deployment, deployments).ValidateDeployment()) return;

			IsDeploying = true;
			try
			{
				await ServerAsync.SaveDeploymentAsync(deployment);
			}
			finally
			{
				IsDeploying = false;
			}

			await RefreshItemAsync();
			deploymentListControl1.SelectDeployment(deployment);
		}

		public bool CanDeleteCurrentDeployment()
		{
			return _CurrentDeployment.CanRemove();
		}

		/// <summary>
		/// After the user confirms, a saved deployment is deleted on the server; an unsaved one
		/// (Id 0) only leaves the list.
		/// </summary>
		public async Task DeleteCurrentDeployment()
		{
			var deployment = _CurrentDeployment;
			if (!deployment.CanRemove()) return;

			if (InfoBoxWPF.ShowYesNo(string.Format(Localizable.Messages.AreYouSureYouWantToDeleteP0.Text, deployment.Name)) != MessageBoxResult.Yes)
				return;

			if (deployment.Id != 0)
				await ServerAsync.DeleteDeploymentAsync(deployment);

			await RefreshItemAsync();
		}

		/// <summary>
		/// Shows the trace of the deployment selected in the list.
		/// </summary>
		public void ShowDeploymentLog()
		{
			var deployment = deploymentListControl1.CurrentDeployment;
			if (deployment == null) return;

			deploymentListControl1.MonitorDeployment(deployment.TraceSessionId,
				$"{deployment.TraceSessionId} - Deployment log for {deployment.Name}", "");
		}

		/// <summary>
		/// Writes each selected deployment to NAME.deploy in the folder; same names overwrite.
		/// </summary>
		public void ExportDeployments(string path)
		{
			foreach (var deployment in deploymentListControl1.SelectedDeployments)
			{
				XmlConverter.ClassObjectToXmlFile(deployment, Path.Combine(path, $"{deployment.Name}.{FileType.Deploy}"));
			}
		}

		/// <summary>
		/// Each file is saved as a new deployment (Id 0); the list reloads once at the end.
		/// </summary>
		public async Task ImportDeployments(string[] paths)
		{
			foreach (var path in paths)
			{
				var deployment = (Deployment)XmlConverter.XmlFileToClassObject(path, typeof(Deployment));
				deployment.Id = 0;
				await ServerAsync.SaveDeploymentAsync(deployment);
			}

			await RefreshItemAsync();
		}
	}
}
