/*
 * Hosts a RestApiDeploymentControl that fills the window above the inherited message toolbar. When
 * cluster information is set, the window title is replaced with a localized REST API deployment
 * string. ShowDataAsync runs ShowData on a thread pool thread and completes when that call
 * returns.
 */
using System.Threading.Tasks;
using Selmerel.Localization;
using System.Windows.Forms;
using Selmerel.Core;
using Infragistics.Win.UltraWinGrid;
using System;
using Selmerel.WindowsControls.ScheduleUI;

namespace Selmerel.ServerManager
{
	/// <summary>
	/// Shows REST API deployment
	/// </summary>
	public class DocumentWindowRestApiDeployment : DocumentWindowServerBase, IClusterWindow
	{
		/// <summary>
		/// Creates new instance of the <see cref="DocumentWindowRestApiDeployment"/>
		/// </summary>
		public DocumentWindowRestApiDeployment()
		{
			InitializeComponent();
		}

		protected override void OnClusterInfoSet()
		{
			// The base implementation runs first, so the localized title assigned next is the one
			// that remains even if the base also sets Text.
			base.OnClusterInfoSet();
			Text = Localizable.Strings.RestApiDeploymentP0;
		}

		public void ShowData()
		{
		}

		public async Task ShowDataAsync()
		{
			await Task.Run(ShowData);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Selmerel.WindowsControls.ScheduleUI.RestApiDeploymentControl restApiDeploymentControl1;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The container is disposed only when one exists; the base Dispose runs in every case.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			restApiDeploymentControl1 = new Selmerel.WindowsControls.ScheduleUI.RestApiDeploymentControl();
			SuspendLayout();
			// 
			// selmerelToolbarMesg
			// 
			selmerelToolbarMesg.Location = new System.Drawing.Point(0, 654);
			selmerelToolbarMesg.Size = new System.Drawing.Size(899, 23);
			// 
			// restApiDeploymentControl1
			// 
			restApiDeploymentControl1.AllowSkinning = true;
			restApiDeploymentControl1.ApplyControlFormatting = false;
			restApiDeploymentControl1.AutoScroll = true;
			restApiDeploymentControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			restApiDeploymentControl1.Location = new System.Drawing.Point(0, 0);
			restApiDeploymentControl1.Name = "restApiDeploymentControl1";
			restApiDeploymentControl1.Size = new System.Drawing.Size(899, 654);
			restApiDeploymentControl1.TabIndex = 1;
			// 
			// DocumentWindowRestApiDeployment
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.restApiDeploymentControl1);
			Name = "DocumentWindowRestApiDeployment";
			Size = new System.Drawing.Size(899, 677);
			this.Controls.SetChildIndex(this.selmerelToolbarMesg, 0);
			this.Controls.SetChildIndex(this.restApiDeploymentControl1, 0);
			ResumeLayout(false);
		}
		#endregion
	}
}
