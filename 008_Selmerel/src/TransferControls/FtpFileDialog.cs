/*
 * Wraps an FtpFileControl that fills the body panel of an OK/Cancel dialog. ShowFiles,
 * RelativePath and ConnectionInfo pass straight through to that control, so callers set them
 * before ShowDialog and read RelativePath afterwards. Closing the form disconnects the control.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using QuaneniaSoftware.WinUICore;

namespace Selmerel.TransferControls
{
	public class FtpFileDialog : OKCancelDialogForm
	{
		private IContainer components;
		private FtpFileControl ftpFileControl;

		public FtpFileDialog()
		{
			InitializeComponent();
		}

		public bool ShowFiles
		{
			get { return ftpFileControl.ShowFiles; }
			set { ftpFileControl.ShowFiles = value; }
		}

		public string RelativePath
		{
			get { return ftpFileControl.RelativePath; }
			set { ftpFileControl.RelativePath = value; }
		}

		public FtpConnectInfo ConnectionInfo
		{
			get { return ftpFileControl.ConnectionInfo; }
			set { ftpFileControl.ConnectionInfo = value; }
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);
			// The code does not check e.Cancel, so the control disconnects on every close attempt,
			// including one that a Closing handler cancels.
			ftpFileControl.Disconnect();
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			Text = Localizable.Controls.FtpFileDialog_Text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ftpFileControl = new FtpFileControl();
			panelBotom.SuspendLayout();
			panelBody.SuspendLayout();
			SuspendLayout();
			// 
			// bitmapButtonOK
			// 
			bitmapButtonOK.Location = new Point(301, 0);
			// 
			// bitmapButtonCancel
			// 
			bitmapButtonCancel.Location = new Point(371, 0);
			// 
			// panelBotom
			// 
			panelBotom.Location = new Point(0, 401);
			panelBotom.Size = new Size(441, 23);
			// 
			// panelBody
			// 
			panelBody.Controls.Add(ftpFileControl);
			panelBody.Size = new Size(441, 401);
			// 
			// ftpFileControl
			// 
			ftpFileControl.BackColor = SystemColors.Window;
			ftpFileControl.Dock = DockStyle.Fill;
			ftpFileControl.Location = new Point(0, 0);
			ftpFileControl.Name = "ftpFileControl";
			ftpFileControl.Size = new Size(441, 401);
			ftpFileControl.TabIndex = 0;
			// 
			// FtpFileDialog
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(441, 424);
			helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
			Name = "FtpFileDialog";
			helpProvider.SetShowHelp(this, true);
			Text = "Choose Remote Path";
			panelBotom.ResumeLayout(false);
			panelBody.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
