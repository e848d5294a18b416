/*
 * A document window that hosts a Deployment2Control filling its client area. The caption is set
 * when cluster info arrives. ShowData is empty, and ShowDataAsync runs it on a thread-pool thread.
 */
using System.Threading.Tasks;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
	/// <summary>
	/// Summary description for DocumentWindowDeployment2.
	/// </summary>
	public class DocumentWindowDeployment2 : DocumentWindowServerBase, IClusterWindow
	{
		private System.ComponentModel.IContainer components;
		private Selmerel.WindowsControls.ScheduleUI.Deployment2Control deployment2Control;

		public DocumentWindowDeployment2()
		{
			InitializeComponent();

		}


		#region Component Designer generated code

		protected override void OnClusterInfoSet()
		{
			base.OnClusterInfoSet();
			// With no cluster the resource string is used as is; otherwise the cluster's display
			// name is formatted into it.
			Text = ClusterInfo == null ? Strings.Deployment2P0 : string.Format(Strings.Deployment2P0, ClusterInfo.DisplayName);
		}

		public void ShowData()
		{
		}

		public async Task ShowDataAsync()
		{
			// Task.Run moves ShowData off the UI thread, so anything it does to controls must be
			// marshalled back to that thread.
			await Task.Run(ShowData);
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.deployment2Control = new Selmerel.WindowsControls.ScheduleUI.Deployment2Control();
			this.SuspendLayout();
			// 
			// selmerelToolbarMesg
			// 
			this.selmerelToolbarMesg.Location = new System.Drawing.Point(0, 654);
			this.selmerelToolbarMesg.Size = new System.Drawing.Size(899, 23);
			// 
			// restApiDeploymentControl1
			// 
			this.deployment2Control.AllowSkinning = true;
			this.deployment2Control.ApplyControlFormatting = false;
			this.deployment2Control.AutoScroll = true;
			this.deployment2Control.Dock = System.Windows.Forms.DockStyle.Fill;
			this.deployment2Control.Location = new System.Drawing.Point(0, 0);
			this.deployment2Control.Name = "restApiDeploymentControl1";
			this.deployment2Control.Size = new System.Drawing.Size(899, 654);
			this.deployment2Control.TabIndex = 1;
			// 
			// DocumentWindowRestApiDeployment
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.deployment2Control);
			this.Name = "DocumentWindowRestApiDeployment";
			this.Size = new System.Drawing.Size(899, 677);
			this.Controls.SetChildIndex(this.selmerelToolbarMesg, 0);
			this.Controls.SetChildIndex(this.deployment2Control, 0);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
