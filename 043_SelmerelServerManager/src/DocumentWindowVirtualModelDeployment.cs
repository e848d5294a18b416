/*
 * Document window that hosts one VirtualModelDeploymentControl for a cluster. Setting ClusterInfo
 * retitles the window and hands the cluster to the control. Each timer tick re-evaluates the
 * enabled state of both of the control's toolbars. ShowDataAsync asks the control to reload its
 * deployments.
 */
using System.ComponentModel;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using System.Threading.Tasks;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class DocumentWindowVirtualModelDeployment : DocumentWindowServerBase, IClusterWindow
	{
		#region Windows Form Designer generated code

		/// <summary>
		/// Designer container. InitializeComponent never assigns it, so it stays null unless set
		/// elsewhere.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private VirtualModelDeploymentControl deploymentControl1;

		#endregion

		#region Constructors and destructors

		public DocumentWindowVirtualModelDeployment()
		{
			// Builds deploymentControl1; every other member that uses the control depends on this
			// having run.
			InitializeComponent();

			FileType = Localizable.Strings.VmdlDeployment;
		}

		protected override void OnClusterInfoSet()
		{
			// The base handler runs before the title is formatted with ClusterInfo.DisplayName and
			// before the cluster is passed to the control.
			base.OnClusterInfoSet();
			Text = string.Format(Localizable.Strings.VmdlDeploymentP0, ClusterInfo.DisplayName);
			deploymentControl1.ClusterInfo = ClusterInfo;
		}

		public void SelectDeployment(VirtualDataModelInfo deployment)
		{
			// Passes the selection straight through to the hosted control.
			deploymentControl1.SelectDeployment(deployment);
		}

		protected override void OnTimerTick()
		{
			base.OnTimerTick();
			// Re-checking the command links on every tick keeps the toolbar buttons of both the
			// item and list toolbars in step with the current state.
			IdeManager.RefreshEnabledDisabled(deploymentControl1.selmerelToolbarItem.CommandLinks);
			IdeManager.RefreshEnabledDisabled(deploymentControl1.selmerelToolbarList.CommandLinks);
		}

		/// <summary>
		/// Refreshes the deployments shown in the control.
		/// </summary>
		public async Task ShowDataAsync()
		{

			// Passes null to RefreshItems and awaits it, so callers see errors from the reload.
			await deploymentControl1.RefreshItems(null);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// The null check lets Dispose run when no designer components were created.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			deploymentControl1 = new VirtualModelDeploymentControl();
			SuspendLayout();

			// 
			// selmerelToolbarMesg
			// 
			selmerelToolbarMesg.Location = new System.Drawing.Point(0, 426);
			selmerelToolbarMesg.Size = new System.Drawing.Size(546, 25);

			// 
			// deploymentControl1
			// 
			deploymentControl1.AllowSkinning = true;
			deploymentControl1.BackColor = System.Drawing.SystemColors.Window;
			deploymentControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			deploymentControl1.Location = new System.Drawing.Point(0, 0);
			deploymentControl1.Name = "deploymentControl1";
			deploymentControl1.Size = new System.Drawing.Size(546, 426);
			deploymentControl1.TabIndex = 1;
			// 
			// DocumentWindowDeployment
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(deploymentControl1);
			Name = "DocumentWindowDeployment";
			Controls.SetChildIndex(selmerelToolbarMesg, 0);
			Controls.SetChildIndex(deploymentControl1, 0);
			ResumeLayout(false);
		}

		#endregion

		#endregion
	}
}
