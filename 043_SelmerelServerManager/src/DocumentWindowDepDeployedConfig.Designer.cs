using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading.Tasks;
using static Selmerel.Localization.Localizable;
using Selmerel.DataContracts;
using Selmerel.WindowsControls.ScheduleUI;

namespace Selmerel.ServerManager
{
	public class DocumentWindowDepDeployedConfig 
		: DocumentWindowServerBase, IClusterWindow
	{
		#region Fields

		private System.ComponentModel.IContainer components;
		private DepConfigDeployedControl deploymentConfigControl1;
		#endregion
		#region Properties

		private DeploymentConfigBase DeploymentConfig
		{
			get => deploymentConfigControl1.DeploymentConfig;
			set => deploymentConfigControl1.DeploymentConfig = value;
		}
		#endregion
		#region Constructor

		public DocumentWindowDepDeployedConfig()
		{
			InitializeComponent();
		}
		#endregion
		#region Methods

		protected override void OnClusterInfoSet()
		{
			base.OnClusterInfoSet();
			Text = string.Format(Strings.DeploymentConfigP0, ClusterInfo.DisplayName);
		}
		public delegate void AssignDeploymentConfigDelegate(DeploymentConfigBase deploymentConfig);

		public void AssignDeploymentConfig(DeploymentConfigBase deploymentConfig)
		{
			if (InvokeRequired)
			{
				Invoke(new AssignDeploymentConfigDelegate(AssignDeploymentConfig),
					new object[] { deploymentConfig });
				return;
			}
			DeploymentConfig = deploymentConfig;
		}

		public Task ShowDataAsync()
			=> deploymentConfigControl1.RefreshItemAsync();
		#endregion
		#region Disposal

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
		#region Component Designer
		#region Code

		private void InitializeComponent()
		{
			deploymentConfigControl1 = new DepConfigDeployedControl();
			SuspendLayout();
			// 
			// deploymentConfigControl1
			// 
			deploymentConfigControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			deploymentConfigControl1.Location = new System.Drawing.Point(0, 0);
			deploymentConfigControl1.Name = "deploymentConfigControl1";
			deploymentConfigControl1.Size = new System.Drawing.Size(546, 428);
			deploymentConfigControl1.TabIndex = 1;
			// 
			// DocumentWindowDeploymentConfigList
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(deploymentConfigControl1);
			Name = "DocumentWindowDeploymentConfigList";
			Controls.SetChildIndex(selmerelToolbarMesg, 0);
			Controls.SetChildIndex(deploymentConfigControl1, 0);
			ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
