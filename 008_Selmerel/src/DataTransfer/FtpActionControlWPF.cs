/*
 * Edits an FTP flow action: the user picks a file action from an enum combo, a connection from a
 * dialog, a local path, a remote path and, for renames, a new name. RefreshView copies the
 * action's values into the controls while _Suspended is set, and each change handler returns early
 * while that flag is set, so only user edits are written back into Action. SetControlState shows
 * or collapses the local group, the remote group and the new-name panel for the chosen action, and
 * it runs again whenever the action changes. The remote browse button reads
 * Action.Connection.Details, so it expects a connection to be assigned.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataTransfer.Properties;
using Selmerel.DataTransfer.Wizards;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

// ReSharper disable LocalizableElement

namespace Selmerel.DataTransfer
{
	using static Selmerel.Localization.Localizable;

	public partial class FtpActionControlWPF : FlowActionControlBaseWPF, Selmerel.BaseControls.ISupportFileItemData
	{
		public override FilePath FilePath
		{
			get => fileTextBoxAndButtonLocal.FilePath;
			set => fileTextBoxAndButtonLocal.FilePath = value;
		}

		public override FileUsage FileUsage => fileTextBoxAndButtonLocal.FileUsage;

		/// <summary>
		/// Reinterprets the base Action as the FTP item; an action of another type yields null
		/// here.
		/// </summary>
		public IFlowItemDataFtp Action { get => base.Action as IFlowItemDataFtp; set => base.Action = value; }

		public FtpActionControlWPF()
			:base()
		{
			InitializeComponent();
			// The combo is filled before SelectionChanged is hooked, so populating it never
			// reaches comboBox1_SelectedIndexChanged.
			FillActionCombo();

			comboBox1.SelectionChanged += comboBox1_SelectedIndexChanged;

			textBoxNewFileName.TextChanged += textBoxNewFileName_TextChanged;

			fileTextBoxAndButtonLocal.FilePathChanged += fileTextBoxAndButtonSource_FilePathChanged;
			// Any file type is accepted for the local path.
			fileTextBoxAndButtonLocal.FileTypes = new[] { FileType.Any };

			textBoxRemoteFile.TextChanged += textBoxRemoteFile_TextChanged;
		}

		private void FillActionCombo()
		{
			comboBox1.EnumType = typeof (FtpFileAction);
		}

		protected override void RefreshView()
		{
			// Stays set for the whole refresh, so the TextChanged, SelectionChanged and
			// FilePathChanged handlers fired by the assignments below return without touching
			// Action.
			_Suspended = true;

			base.RefreshView();
			comboBox1.CurrentEnumValue = Action.FileAction;
			
			// Refreshing also writes to the model: an existing connection is forced to the FTP
			// provider type.
			if (Action.Connection != null)
				Action.Connection.ProviderType = FSProviderType.Ftp;
			// Shows the connection URL, or an empty box when there is no connection or its URL is
			// null or empty.
			textBoxConnectionInfo.Text = Action.Connection != null && !string.IsNullOrEmpty(Action.Connection.Url) ? Action.Connection.Url : string.Empty;

			fileTextBoxAndButtonLocal.FilePath = Action.LocalPath;
			textBoxRemoteFile.Text = Action.RemotePath == null ? string.Empty : Action.RemotePath.Path;
			textBoxNewFileName.Text = Action.NewFileName;

			SetControlState();

			_Suspended = false;
		}

		private void SetControlState()
		{
			// Upload (single or multi) and Remove show both the local and remote groups, downloads
			// collapse the local group, and Rename also shows the new-name panel; any other
			// FtpFileAction value leaves visibility as it was.
			if(Action.FileAction == FtpFileAction.UploadFile || Action.FileAction == FtpFileAction.UploadMulti || Action.FileAction == FtpFileAction.Remove)
			{
				groupBoxLocal.Visibility = Visibility.Visible;
				groupBoxRemote.Visibility = Visibility.Visible;
				panelNewName.Visibility = Visibility.Collapsed;
			}
			else if(Action.FileAction == FtpFileAction.DownloadFile || Action.FileAction == FtpFileAction.DownloadMulti)
			{
				groupBoxLocal.Visibility = Visibility.Collapsed;
				groupBoxRemote.Visibility = Visibility.Visible;
				panelNewName.Visibility = Visibility.Collapsed;
			}
			else if (Action.FileAction == FtpFileAction.Rename)
			{
				groupBoxLocal.Visibility = Visibility.Collapsed;
				groupBoxRemote.Visibility = Visibility.Visible;
				panelNewName.Visibility = Visibility.Visible;
			}

			// For Remove the local picker chooses a directory instead of a file.
			if (Action.FileAction == FtpFileAction.Remove)
			{
				fileTextBoxAndButtonLocal.IsDirectory = true;
				fileTextBoxAndButtonLocal.FileUsage = FileUsage.Any;
			}
			else
			{
				fileTextBoxAndButtonLocal.IsDirectory = false;
				fileTextBoxAndButtonLocal.FileUsage = FileUsage.Any;
			}
		}

		private void buttonModelConnection_Click(object sender, EventArgs e)
		{
			var form = new FormFtpConnectionWPF();
			form.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
			form.CurrentInstance = Action.Connection;

			// ShowDialog returns bool?, and only an explicit true accepts the edited connection;
			// RefreshView then redisplays its URL with the handlers suspended.
			if (form.ShowDialog() == true)
			{
				Action.Connection = form.CurrentInstance;
				RefreshView();
			}
		}

		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_Suspended) return;
			Action.FileAction = (FtpFileAction)comboBox1.CurrentEnumValue;

			SetControlState();
		}

		private void textBoxNewFileName_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended) return;
			Action.NewFileName = textBoxNewFileName.Text;
		}

		private void fileTextBoxAndButtonRemote_FilePathChanged(object sender, EventArgs e)
		{
			if (_Suspended) return;
			Action.RemotePath.SetPath(textBoxRemoteFile.Text, true);
		}

		private void textBoxRemoteFile_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended) return;
			if (Action.RemotePath == null)
			{
				// The remote path is created on the first edit, so an action loaded without one
				// gets a FilePath as soon as the user types.
				Action.RemotePath = new FilePath();
			}
			Action.RemotePath.SetPath(textBoxRemoteFile.Text, true);
		}

		private void fileTextBoxAndButtonSource_FilePathChanged(object sender, EventArgs e)
		{
			if (_Suspended) return;

			Action.LocalPath = fileTextBoxAndButtonLocal.FilePath;
		}

		private void buttonRemoteFileClick_Click(object sender, EventArgs e)
		{
			// Listing needs protocol support; without it the user gets a message and no dialog
			// opens.
			if (!Action.Connection.Details.CanListFiles)
			{
				InfoBoxWPF.ShowMessage(Messages.TheSelectedProtocolDoesNotAllowForTheListingOfFiles.Text);
				return;
			}
			var form = new FtpFileDialogWPF();
			form.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
			form.ConnectionInfo = Action.Connection;
			form.RelativePath = textBoxRemoteFile.Text;

			// DownloadFile, Rename and Remove let the dialog show files; every other action gets
			// ShowFiles false.
			switch (Action.FileAction)
			{
				case FtpFileAction.DownloadFile:
				case FtpFileAction.Rename:
				case FtpFileAction.Remove:
					form.ShowFiles = true;
					break;
				default:
					form.ShowFiles = false;
					break;
			}

			form.ShowDialog();

			// The path is taken if the dialog closed with true or reported OK; writing it to the
			// text box fires textBoxRemoteFile_TextChanged, which stores it in Action.RemotePath.
			if (form.DialogResult.GetValueOrDefault() || form.MessageBoxResult == MessageBoxResult.OK)
				textBoxRemoteFile.Text = form.RelativePath;
		}

		/// <summary>
		/// Applies the localized resource strings to the labels, the group headers, the buttons and
		/// the local file picker.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			labelConnection.Content = Controls.FtpActionControl_labelConnection_Text;
			labelFtpAction.Content = Controls.FtpActionControl_labelFtpAction_Text;
			groupBoxLocal.Header = Controls.FtpActionControl_groupBoxLocal_Text;
			fileTextBoxAndButtonLocal.DirectoryDefaultTag = Controls.FtpActionControl_fileTextBoxAndButtonLocal_DirectoryDefaultTag;
			fileTextBoxAndButtonLocal.FilePathLabelText = Controls.FtpActionControl_fileTextBoxAndButtonLocal_FilePathLabelText;
			groupBoxRemote.Header = Controls.FtpActionControl_groupBoxRemote_Text;
			label1.Content = Controls.FtpActionControl_label1_Text;
			buttonRemoteFileClick.Content = Controls.FtpActionControl_buttonRemoteFileClick_Text;
			labelNewFileName.Content = Controls.FtpActionControl_labelNewFileName_Text;
			buttonModelConnection.Content = Controls.FtpActionControl_buttonModelConnection_Text;
		}
	}
}
