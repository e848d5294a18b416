/*
 * A document window that hosts an API statistics reporting control filling its client area. The
 * subscriber id and cluster info are passed through to that control, and the caption comes from
 * EndPoint. ShowDataAsync finishes without loading anything.
 */
using System.Threading.Tasks;

namespace Selmerel.ServerManager
{
	/// <summary>
	/// Summary description for DocumentWindowApiReporting.
	/// </summary>
	public class DocumentWindowApiReporting : DocumentWindowServerBase , IClusterWindow
	{
		private System.ComponentModel.IContainer components;
		private ApiStatReportingControl apiReportingControl;

		public DocumentWindowApiReporting()
		{
			InitializeComponent();

		}

		public long SubscriberId
		{
			// Returns 0 while the control is null; the setter has no such check.
			get => apiReportingControl?.SubscriberID ?? 0;
			set => apiReportingControl.SubscriberID = value;
		}

		/// <summary>
		/// The new modifier hides the inherited EndPoint, so code using the base type sees the base
		/// member, not this one.
		/// </summary>
		public new string EndPoint { get; set; }


		#region Component Designer generated code

		protected override void OnClusterInfoSet()
		{
			base.OnClusterInfoSet();
			// Set EndPoint before cluster info arrives; otherwise the caption is empty.
			this.Text = EndPoint ?? "";
			apiReportingControl.ClusterInfo = ClusterInfo;
		}

		public async Task ShowDataAsync()
		{
			await Task.CompletedTask;
		}

		protected override void OnTimerTick()
		{
			base.OnTimerTick();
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
			this.apiReportingControl = new ApiStatReportingControl();
			this.SuspendLayout();
			// 
			// selmerelToolbarMesg
			// 
			this.selmerelToolbarMesg.Location = new System.Drawing.Point(0, 426);
			this.selmerelToolbarMesg.Size = new System.Drawing.Size(546, 25);
			// 
			// apiReportingControl
			// 
			this.apiReportingControl.BackColor = System.Drawing.SystemColors.Window;
			this.apiReportingControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.apiReportingControl.Location = new System.Drawing.Point(0, 0);
			this.apiReportingControl.Name = "deploymentControl1";
			this.apiReportingControl.Size = new System.Drawing.Size(546, 426);
			this.apiReportingControl.TabIndex = 1;
			// 
			// ApiStatReporting
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.apiReportingControl);
			this.Name = "DocumentWindowDeployment";
			this.Controls.SetChildIndex(this.selmerelToolbarMesg, 0);
			this.Controls.SetChildIndex(this.apiReportingControl, 0);
			this.ResumeLayout(false);
		}
	}
		#endregion
}
