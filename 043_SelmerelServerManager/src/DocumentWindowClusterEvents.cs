/*
 * Shows cluster events in a document window that wraps an events list control. ShowDataAsync
 * initializes the control and then awaits its filter. Setting cluster info passes the cluster and
 * the window title to the control as its header. Closing the window saves the control's defaults,
 * and each timer tick refreshes the enabled state of the control's toolbar command links.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class DocumentWindowClusterEvents : DocumentWindowServerBase, IClusterWindow
	{
		internal ServerEventsListControl serverEventListControl;
		private IContainer components = null;

		public DocumentWindowClusterEvents()
		{
			InitializeComponent();
			Text = string.Format(Localizable.Strings.ClusterEvents);
		}

		public async Task ShowDataAsync()
		{
			serverEventListControl.Init();
			await serverEventListControl.ApplyFilterAsync();
		}

		protected override void OnClusterInfoSet()
		{
			base.OnClusterInfoSet();
			// The header is set from Text, which the constructor has already set to the localized
			// cluster events title.
			serverEventListControl.ClusterInfo = base.ClusterInfo;
			serverEventListControl.SetHeader(Text);
		}

		protected override void OnClosing(QuaneniaSoftware.UI.WinForms.Controls.Docking.TabbedMdiWindowClosingEventArgs e)
		{
			base.OnClosing(e);
			serverEventListControl.SaveDefaults();
		}

		protected override void OnTimerTick()
		{
			base.OnTimerTick();

			//Refresh all links attached to tool bar
			IdeManager.Instance.RefreshEnabledDisabled(serverEventListControl.selmerelToolbar.CommandLinks);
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
			this.serverEventListControl = new Selmerel.WindowsControls.ServerEventsListControl();
			this.SuspendLayout();
			// 
			// selmerelToolbarMesg
			// 
			this.selmerelToolbarMesg.Location = new System.Drawing.Point(0, 493);
			this.selmerelToolbarMesg.Size = new System.Drawing.Size(726, 25);
			this.selmerelToolbarMesg.Visible = false;
			// 
			// serverEventListControl
			// 
			this.serverEventListControl.AllowSkinning = true;
			this.serverEventListControl.BackColor = System.Drawing.SystemColors.Window;
			this.serverEventListControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.serverEventListControl.Location = new System.Drawing.Point(0, 38);
			this.serverEventListControl.Name = "serverEventListControl";
			this.serverEventListControl.Size = new System.Drawing.Size(726, 396);
			this.serverEventListControl.TabIndex = 0;
			// 
			// DocumentWindowServerEvents
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.serverEventListControl);
			this.Name = "DocumentWindowServerEvents";
			this.Size = new System.Drawing.Size(726, 518);
			this.ResumeLayout(false);

		}
	}
}
