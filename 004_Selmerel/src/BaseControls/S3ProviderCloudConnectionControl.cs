/*
 * A WinForms control for S3 connection settings that delegates all editing to an embedded
 * key/secret control. Connection reads and writes the child's connection. When the child reports
 * authentication, the key and secret are copied into Connection and the event is raised again with
 * this control as sender. On Load, the child's labels are set to the access key ID and secret
 * access key captions.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls
{
	public class S3ProviderCloudConnectionControl : BaseUserControl,ICloudControl 
	{
		#region Properties

		public FtpConnectInfo Connection
		{
			get { return keySecretProviderCloudConnectionControl1.Connection; }
			set { keySecretProviderCloudConnectionControl1.Connection = value; }
		}

		#endregion

		#region Constructor
		public S3ProviderCloudConnectionControl()
		{
			InitializeComponent();
			keySecretProviderCloudConnectionControl1.OnAuthenticated += KeySecretProviderCloudConnectionControl1_OnAuthenticated;


		}
		#endregion

		#region EventHandlers

		public event EventHandler OnAuthenticated;

		private void KeySecretProviderCloudConnectionControl1_OnAuthenticated(object sender, EventArgs e)
		{
			// The child must pass an FtpConnectInfo as sender, or the cast throws
			// InvalidCastException.
			Connection.Authentication.ConsumerKey = ((FtpConnectInfo) sender).Authentication.ConsumerKey;
			Connection.Authentication.ConsuerSecret = ((FtpConnectInfo)sender).Authentication.ConsuerSecret;
			if (OnAuthenticated != null) OnAuthenticated(this, e);
		}

		#endregion

		private void S3ProviderCloudConnectionControl_Load(object sender, EventArgs e)
		{
			// Runs on the Load event, which InitializeComponent connects.
			keySecretProviderCloudConnectionControl1.SetText(Localizable.Controls.AccessKeyID, Localizable.Controls.SecretAccessKey);
		}




		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		private void InitializeComponent()
		{
			this.keySecretProviderCloudConnectionControl1 = new KeySecretProviderCloudConnectionControl();
			this.SuspendLayout();
			// 
			// keySecretProviderCloudConnectionControl1
			// 
			this.keySecretProviderCloudConnectionControl1.AllowSkinning = true;
			this.keySecretProviderCloudConnectionControl1.AutoSize = true;
			this.keySecretProviderCloudConnectionControl1.BackColor = System.Drawing.SystemColors.Window;
			this.keySecretProviderCloudConnectionControl1.Connection = null;
			this.keySecretProviderCloudConnectionControl1.Dock = System.Windows.Forms.DockStyle.Top;
			this.keySecretProviderCloudConnectionControl1.Location = new System.Drawing.Point(0, 0);
			this.keySecretProviderCloudConnectionControl1.Name = "keySecretProviderCloudConnectionControl1";
			this.keySecretProviderCloudConnectionControl1.Size = new System.Drawing.Size(372, 52);
			this.keySecretProviderCloudConnectionControl1.TabIndex = 1;
			// 
			// S3ProviderCloudConnectionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.Controls.Add(this.keySecretProviderCloudConnectionControl1);
			this.Name = "S3ProviderCloudConnectionControl";
			this.Size = new System.Drawing.Size(372, 54);
			this.Load += new System.EventHandler(this.S3ProviderCloudConnectionControl_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Variables
		private IContainer components;
		private KeySecretProviderCloudConnectionControl keySecretProviderCloudConnectionControl1;
		#endregion

	}
}
