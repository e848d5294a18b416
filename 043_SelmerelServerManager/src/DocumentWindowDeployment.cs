/*
 * Shows deployment for a cluster in a document window around a deployment control. Setting cluster
 * info builds the title from the cluster's display name and passes the cluster to the control.
 * ShowDataAsync then asks the control to refresh its item. Each timer tick refreshes the enabled
 * state of both the item and the list toolbar command links.
 */
using System.ComponentModel;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.ScheduleUI;
using System.Threading.Tasks;

namespace Selmerel.ServerManager
{
	public class DocumentWindowDeployment : DocumentWindowServerBase, IClusterWindow
	{
		private IContainer components = null;

		public DeploymentControl deploymentControl1;

		public DocumentWindowDeployment()
		{
			InitializeComponent();

			FileType = Localizable.Strings.Deployment;
		}

		protected override void OnClusterInfoSet()
		{
			base.OnClusterInfoSet();

			Text = string.Format(Localizable.Strings.DeploymentP0, ClusterInfo.DisplayName);
			deploymentControl1.ClusterInfo = ClusterInfo;
		}

		public async Task ShowDataAsync()
		{
            await deploymentControl1.RefreshItemAsync();
		}

		protected override void OnTimerTick()
		{
			base.OnTimerTick();

			IdeManager.RefreshEnabledDisabled(deploymentControl1.selmerelToolbarItem.CommandLinks);
			IdeManager.RefreshEnabledDisabled(deploymentControl1.selmerelToolbarList.CommandLinks);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.deploymentControl1 = new Selmerel.WindowsControls.ScheduleUI.DeploymentControl();
			this.SuspendLayout();
			// 
			// selmerelToolbarMesg
			// 
			this.selmerelToolbarMesg.Location = new System.Drawing.Point(0, 426);
			this.selmerelToolbarMesg.Size = new System.Drawing.Size(546, 25);
			// 
			// deploymentControl1
			// 
			this.deploymentControl1.AllowSkinning = true;
			this.deploymentControl1.BackColor = System.Drawing.SystemColors.Window;
			this.deploymentControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.deploymentControl1.Location = new System.Drawing.Point(0, 0);
			this.deploymentControl1.Name = "deploymentControl1";
			this.deploymentControl1.Size = new System.Drawing.Size(546, 426);
			this.deploymentControl1.TabIndex = 1;
			// 
			// DocumentWindowDeployment
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.deploymentControl1);
			this.Name = "DocumentWindowDeployment";
			this.Controls.SetChildIndex(this.selmerelToolbarMesg, 0);
			this.Controls.SetChildIndex(this.deploymentControl1, 0);
			this.ResumeLayout(false);

		}
	}
}
