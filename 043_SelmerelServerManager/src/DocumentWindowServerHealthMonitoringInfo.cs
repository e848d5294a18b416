/*
 * Shows health information for the cluster's servers in a document window. The list control gets a
 * back-reference to this window. The ServerHealthInfos setter passes each new array on to the
 * control, so both always share it. ShowDataAsync fetches the infos from the server and assigns
 * them through that property, and setting cluster info appends the cluster's display name to the
 * title.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class DocumentWindowServerHealthMonitoringInfo : DocumentWindowServerBase, IClusterWindow
	{
		private IContainer components = null;
		private ServerHealthInfo[] _ServerHealthInfos;

		private ServerClusterMonitoringInfoListControl serverHealthInfoListControl;

		public DocumentWindowServerHealthMonitoringInfo()
        {
			InitializeComponent();

			serverHealthInfoListControl.DocumentWindowServerHealthMonitoringInfo = this;
			// A null localized string is formatted as an empty title.
			Text = string.Format(Localizable.Strings.ServerClusterMonitor ?? "");
		}

		public ServerHealthInfo[] ServerHealthInfos
		{
			get => _ServerHealthInfos;
			set
			{
				_ServerHealthInfos = value;
				serverHealthInfoListControl.ServerHealthInfos = value;
			}
		}

		public async Task ShowDataAsync()
		{
			ServerHealthInfos = await ServerAsync.GetServerHealthInfosAsync();
		}

		protected override void OnClusterInfoSet()
		{
			base.OnClusterInfoSet();
			Text = string.Format(Localizable.Strings.ServerClusterMonitor + ClusterInfo.DisplayName);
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
			this.serverHealthInfoListControl = new Selmerel.ServerManager.Controls.ClusterMonitoring.ServerClusterMonitoringInfoListControl();
			this.SuspendLayout();
			// 
			// selmerelToolbarMesg
			// 
			this.selmerelToolbarMesg.Location = new System.Drawing.Point(0, 757);
			this.selmerelToolbarMesg.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.selmerelToolbarMesg.Size = new System.Drawing.Size(1089, 40);
			// 
			// serverHealthInfoListControl
			// 
			this.serverHealthInfoListControl.AllowSkinning = true;
			this.serverHealthInfoListControl.ApplyControlFormatting = false;
			this.serverHealthInfoListControl.AutoScroll = true;
			this.serverHealthInfoListControl.BackColor = System.Drawing.Color.White;
			this.serverHealthInfoListControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.serverHealthInfoListControl.DocumentWindowServerHealthMonitoringInfo = null;
			this.serverHealthInfoListControl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
			this.serverHealthInfoListControl.Location = new System.Drawing.Point(0, 0);
			this.serverHealthInfoListControl.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
			this.serverHealthInfoListControl.Name = "serverHealthInfoListControl";
			this.serverHealthInfoListControl.ServerHealthInfos = null;
			this.serverHealthInfoListControl.Size = new System.Drawing.Size(1089, 757);
			this.serverHealthInfoListControl.TabIndex = 1;
			// 
			// DocumentWindowServerHealthMonitoringInfo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.serverHealthInfoListControl);
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Name = "DocumentWindowServerHealthMonitoringInfo";
			this.Size = new System.Drawing.Size(1089, 797);
			this.Controls.SetChildIndex(this.selmerelToolbarMesg, 0);
			this.Controls.SetChildIndex(this.serverHealthInfoListControl, 0);
			this.ResumeLayout(false);
		}
	}
}
