/*
 * Edits a DataflowItemDataSourceFtpFileSystem action. RefreshView copies the action's connection,
 * remote path and two search flags into the controls, and the change handlers write user edits
 * back to the action. The _Suspended flag is set while RefreshView fills the controls, which stops
 * those handlers from writing the refreshed values back. The connection is picked in a separate
 * connection form. The remote path can be typed, or chosen by browsing the server in an
 * FtpFileDialog that shows folders only.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using QuaneniaSoftware.WinUICore;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls
{
	public class FtpListControl : FlowActionControlBase
	{
		private IContainer components;
		private Label labelConnection;
		private TextBox textBoxConnectionInfo;
		private GroupBox groupBoxRemote;
		private Button buttonModelConnection;
		private Label label1;
		private Button buttonRemoteFileClick;
		private TextBox textBoxRemoteFile;
		private CheckBox checkBoxIncludeDirectories;
		private CheckBox checkBoxLookInSubdirectories;
		private Panel panel1;

		public FtpListControl()
		{
			InitializeComponent();

			textBoxRemoteFile.TextChanged += textBoxRemoteFile_TextChanged;
			checkBoxLookInSubdirectories.CheckedChanged += checkBoxLookInSubdirectories_CheckedChanged;
			checkBoxIncludeDirectories.CheckedChanged += CheckBoxIncludeDirectories_CheckedChanged;
		}

		/// <summary>
		/// Hides the base Action behind a typed view; the getter returns null if the base action is
		/// not a DataflowItemDataSourceFtpFileSystem.
		/// </summary>
		public new DataflowItemDataSourceFtpFileSystem Action
		{
			get { return base.Action as DataflowItemDataSourceFtpFileSystem; }
			set { base.Action = value; }
		}

		protected override void RefreshView()
		{
			// Set before base.RefreshView and the control updates, because assigning Text and
			// Checked raises the change handlers, which would otherwise write the same values
			// straight back into the action.
			_Suspended = true;
			base.RefreshView();

			textBoxConnectionInfo.Text = Action.Connection != null ? Action.Connection.ToString() : string.Empty;
			// A null RemotePath shows as empty text; the FilePath is only created later, by
			// textBoxRemoteFile_TextChanged, once the user types.
			textBoxRemoteFile.Text = Action.RemotePath == null ? string.Empty : Action.RemotePath.Path;

			checkBoxLookInSubdirectories.Checked = Action.SearchInSubdirectories;
			checkBoxIncludeDirectories.Checked = Action.IncludeEntriesForDirectories;

			_Suspended = false;
		}

		#region Events
		private void CheckBoxIncludeDirectories_CheckedChanged(object sender, EventArgs e)
		{
			if (_Suspended) return;

			Action.IncludeEntriesForDirectories = checkBoxIncludeDirectories.Checked;
		}

		private void checkBoxLookInSubdirectories_CheckedChanged(object sender, EventArgs e)
		{
			if (_Suspended) return; Action.SearchInSubdirectories = checkBoxLookInSubdirectories.Checked;
		}

		#region Ftp
		private void buttonModelConnection_Click(object sender, EventArgs e)
		{
			var form = new FormFtpConnectionWPF();
			form.CurrentInstance = Action.Connection;

			// Only a true result stores the edited connection and refreshes the view; any other
			// result leaves the action unchanged.
			if (form.ShowDialog() == true)
			{
				Action.Connection = form.CurrentInstance;
				RefreshView();
			}
		}

		private void fileTextBoxAndButtonRemote_FilePathChanged(object sender, EventArgs e)
		{
			if (_Suspended) return;

			Action.RemotePath.SetPath(textBoxRemoteFile.Text, false);
		}

		private void textBoxRemoteFile_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended) return;

			// Creates the FilePath on the first edit, so an action with a null RemotePath can
			// still take the typed text.
			if (Action.RemotePath == null)
			{
				Action.RemotePath = new Core.FilePath();
			}
			Action.RemotePath.SetPath(textBoxRemoteFile.Text, false);
		}

		private void buttonRemoteFileClick_Click(object sender, EventArgs e)
		{
			// Browsing needs both a connection and a protocol that can list files; with no
			// connection the click silently does nothing.
			if (Action.Connection == null) return;

			if (!Action.Connection.Details.CanListFiles)
			{
				InfoBox.ShowMessage(Localizable.Messages.TheSelectedProtocolDoesNotAllowForTheListingOfFiles.Text);
				return;
			}

			var dialog = new FtpFileDialog();
			dialog.ConnectionInfo = Action.Connection;
			dialog.RelativePath = textBoxRemoteFile.Text;
			// Folders only. On OK the chosen path goes into the text box, whose TextChanged
			// handler then stores it in the action.
			dialog.ShowFiles = false;
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				textBoxRemoteFile.Text = dialog.RelativePath;
			}
		}
		#endregion
		#endregion

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			labelConnection.Text = Localizable.Controls.FtpListControl_labelConnection_Text;
			groupBoxRemote.Text = Localizable.Controls.FtpListControl_groupBoxRemote_Text;
			label1.Text = Localizable.Controls.FtpListControl_label1_Text;
			buttonRemoteFileClick.Text = Localizable.Controls.FtpListControl_buttonRemoteFileClick_Text;
			buttonModelConnection.Text = Localizable.Controls.FtpListControl_buttonModelConnection_Text;

			// These check box captions reuse the file-system source editor's localized strings.
			checkBoxLookInSubdirectories.Text = Localizable.Controls.FileSystemSourceEditControl_checkBoxLookInSubdirectories_Text;
			checkBoxIncludeDirectories.Text = Localizable.Controls.FileSystemSourceEditControl_checkBoxIncludeDirectories_Text;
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
			labelConnection = new Label();
			textBoxConnectionInfo = new TextBox();
			groupBoxRemote = new GroupBox();
			label1 = new Label();
			buttonRemoteFileClick = new Button();
			textBoxRemoteFile = new TextBox();
			buttonModelConnection = new Button();
			panel1 = new Panel();
			checkBoxIncludeDirectories = new CheckBox();
			checkBoxLookInSubdirectories = new CheckBox();
			groupBoxRemote.SuspendLayout();
			SuspendLayout();
			// 
			// labelConnection
			// 
			labelConnection.AutoEllipsis = true;
			labelConnection.BackColor = SystemColors.Window;
			labelConnection.Location = new Point(4, 9);
			labelConnection.Name = "labelConnection";
			labelConnection.Size = new Size(86, 17);
			labelConnection.TabIndex = 0;
			labelConnection.Text = "Ftp Connection:";
			// 
			// textBoxConnectionInfo
			// 
			textBoxConnectionInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			textBoxConnectionInfo.BackColor = SystemColors.Window;
			textBoxConnectionInfo.Location = new Point(95, 6);
			textBoxConnectionInfo.Name = "textBoxConnectionInfo";
			textBoxConnectionInfo.ReadOnly = true;
			textBoxConnectionInfo.Size = new Size(268, 20);
			textBoxConnectionInfo.TabIndex = 1;
			// 
			// groupBoxRemote
			// 
			groupBoxRemote.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			groupBoxRemote.BackColor = SystemColors.Window;
			groupBoxRemote.Controls.Add(checkBoxIncludeDirectories);
			groupBoxRemote.Controls.Add(checkBoxLookInSubdirectories);
			groupBoxRemote.Controls.Add(label1);
			groupBoxRemote.Controls.Add(buttonRemoteFileClick);
			groupBoxRemote.Controls.Add(textBoxRemoteFile);
			groupBoxRemote.Location = new Point(3, 33);
			groupBoxRemote.Name = "groupBoxRemote";
			groupBoxRemote.Size = new Size(394, 109);
			groupBoxRemote.TabIndex = 5;
			groupBoxRemote.TabStop = false;
			groupBoxRemote.Text = "Remote Info";
			// 
			// label1
			// 
			label1.AutoEllipsis = true;
			label1.BackColor = SystemColors.Window;
			label1.Location = new Point(7, 18);
			label1.Name = "label1";
			label1.Size = new Size(80, 17);
			label1.TabIndex = 0;
			label1.Text = "Path:";
			// 
			// buttonRemoteFileClick
			// 
			buttonRemoteFileClick.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonRemoteFileClick.BackColor = SystemColors.Window;
			buttonRemoteFileClick.Location = new Point(357, 13);
			buttonRemoteFileClick.Name = "buttonRemoteFileClick";
			buttonRemoteFileClick.Size = new Size(31, 23);
			buttonRemoteFileClick.TabIndex = 2;
			buttonRemoteFileClick.Text = "...";
			buttonRemoteFileClick.UseVisualStyleBackColor = false;
			buttonRemoteFileClick.Click += buttonRemoteFileClick_Click;
			// 
			// textBoxRemoteFile
			// 
			textBoxRemoteFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			textBoxRemoteFile.BackColor = SystemColors.Window;
			textBoxRemoteFile.Location = new Point(92, 15);
			textBoxRemoteFile.Name = "textBoxRemoteFile";
			textBoxRemoteFile.Size = new Size(262, 20);
			textBoxRemoteFile.TabIndex = 1;
			// 
			// buttonModelConnection
			// 
			buttonModelConnection.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonModelConnection.BackColor = SystemColors.Window;
			buttonModelConnection.Location = new Point(366, 4);
			buttonModelConnection.Name = "buttonModelConnection";
			buttonModelConnection.Size = new Size(31, 23);
			buttonModelConnection.TabIndex = 2;
			buttonModelConnection.Text = "...";
			buttonModelConnection.UseVisualStyleBackColor = false;
			buttonModelConnection.Click += buttonModelConnection_Click;
			// 
			// checkBoxIncludeDirectories
			// 
			checkBoxIncludeDirectories.AutoSize = true;
			checkBoxIncludeDirectories.BackColor = SystemColors.Window;
			checkBoxIncludeDirectories.Location = new Point(10, 73);
			checkBoxIncludeDirectories.Name = "checkBoxIncludeDirectories";
			checkBoxIncludeDirectories.Size = new Size(164, 17);
			checkBoxIncludeDirectories.TabIndex = 25;
			checkBoxIncludeDirectories.Text = "Include Entries for Directories";
			checkBoxIncludeDirectories.UseVisualStyleBackColor = false;
			// 
			// checkBoxLookInSubdirectories
			// 
			checkBoxLookInSubdirectories.AutoSize = true;
			checkBoxLookInSubdirectories.BackColor = SystemColors.Window;
			checkBoxLookInSubdirectories.Location = new Point(10, 50);
			checkBoxLookInSubdirectories.Name = "checkBoxLookInSubdirectories";
			checkBoxLookInSubdirectories.Size = new Size(170, 17);
			checkBoxLookInSubdirectories.TabIndex = 24;
			checkBoxLookInSubdirectories.Text = "Include Items in Subdirectories";
			checkBoxLookInSubdirectories.UseVisualStyleBackColor = false;
			// 
			// panel1
			// 
			panel1.Dock = DockStyle.Fill;
			panel1.Location = new Point(0, 0);
			panel1.Name = "panel1";
			panel1.Size = new Size(400, 246);
			panel1.TabIndex = 6;
			// 
			// FtpListControl
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			panel1.Controls.Add(buttonModelConnection);
			panel1.Controls.Add(groupBoxRemote);
			panel1.Controls.Add(textBoxConnectionInfo);
			panel1.Controls.Add(labelConnection);
			Controls.Add(panel1);
			Margin = new Padding(4, 4, 4, 4);
			Name = "FtpListControl";
			Size = new Size(400, 246);
			groupBoxRemote.ResumeLayout(false);
			groupBoxRemote.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
