/*
 * Wraps FtpFileControlWPF in an OK/Cancel dialog and forwards ShowFiles, RelativePath and
 * ConnectionInfo straight to the embedded control. The button overrides record which button was
 * clicked in MessageBoxResult, and closing disconnects the control.
 */
using System;
using System.ComponentModel;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using System.Windows;
using Selmerel.UserInterface;
using Microsoft.Win32;

namespace Selmerel.DataTransfer.Wizards
{
    public partial class FtpFileDialogWPF : OKCancelDialogFormWPF
    {
	    /// <summary>
	    /// Keeps its default None unless OK or Cancel was clicked.
	    /// </summary>
	    public MessageBoxResult MessageBoxResult { get; set; }

        public FtpFileDialogWPF()
        {
            InitializeComponent();
            LocalizeStrings();
        }

	    public bool ShowFiles
	    {
		    get => ftpFileControl.ShowFiles;
		    set => ftpFileControl.ShowFiles = value;
	    }

		/// <summary>
		/// Gets or sets the relative path of the selected FTP file.
		/// </summary>
		public string RelativePath
	    {
		    get => ftpFileControl.RelativePath;
		    // Setting this before the control loads picks the starting folder, because the first
		    // listing uses the Url only when no directory is set; a relative value needs
		    // ConnectionInfo set first.
		    set => ftpFileControl.RelativePath = value;
	    }

		/// <summary>
		/// Gets or sets the information required to successfully establish an FTP server connection.
		/// </summary>
	    public FtpConnectInfo ConnectionInfo
	    {
		    get => ftpFileControl.ConnectionInfo;
		    set => ftpFileControl.ConnectionInfo = value;
	    }

	    private void OnClosing(object sender, CancelEventArgs e)
	    {
		    // Releases the connection even when the control has not unloaded yet.
		    ftpFileControl.Disconnect();
	    }

	    protected override void bitmapButtonOK_Click(object sender, EventArgs e)
	    {
		    base.bitmapButtonOK_Click(sender, e);

		    MessageBoxResult = MessageBoxResult.OK;
	    }

	    protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
	    {
		    base.bitmapButtonCancel_Click(sender, e);

		    MessageBoxResult = MessageBoxResult.Cancel;
	    }

	    protected override void LocalizeStrings()
	    {
		    base.LocalizeStrings();

		    Title  =   Selmerel.Localization.Localizable.Controls.FtpFileDialog_Text;
	    }
    }
}
