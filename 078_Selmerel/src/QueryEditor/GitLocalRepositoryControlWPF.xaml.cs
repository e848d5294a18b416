/*
 * User control with a folder picker for a local repository's working directory. The dialogs call
 * ValidateControl before reading the path through GetWorkingDirectory.
 */
using System;
using System.IO;
using Selmerel.Core;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Localization;
using Selmerel.BaseControls;

namespace Selmerel.QueryEditor
{
	public partial class GitLocalRepositoryControlWPF : BaseUserControlWPF
	{
		public GitLocalRepositoryControlWPF()
		{
			InitializeComponent();

			// Configures the picker to choose a folder for reading rather than a file.
			gitFilePathTextBoxAndButtonControl.IsDirectory = true;
			gitFilePathTextBoxAndButtonControl.FileTypes = [FileType.Unspecified];
			gitFilePathTextBoxAndButtonControl.FileUsage = FileUsage.Read;
		}

		public void ValidateControl()
		{
			// Both checks throw the same message, formatted with the label's current text so that
			// the message names the field.
			if(string.IsNullOrEmpty(gitFilePathTextBoxAndButtonControl.FilePath.Path))
			{
				throw new ArgumentException(String.Format(Selmerel.Localization.Localizable.Messages.GitParamNullOrEmptyExceptionMessageP0.Text, workingDirLabel.Content));
			}
			
			// Paths that CloudPath recognises as cloud locations are rejected, so only local
			// folders pass.
			if(CloudPath.IsCloudPath(gitFilePathTextBoxAndButtonControl.FilePath.Path))
			{
				throw new ArgumentException(String.Format(Selmerel.Localization.Localizable.Messages.GitParamNullOrEmptyExceptionMessageP0.Text, workingDirLabel.Content));
			}
		}

		internal string GetWorkingDirectory()
		{
			return gitFilePathTextBoxAndButtonControl.FilePath.Path; 
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			// This label text is also embedded in the validation messages.
			workingDirLabel.Content = Selmerel.Localization.Localizable.Controls.GitWorkingDirectoryLabel_Text;
			localRepositoryGroupBox.Header = Selmerel.Localization.Localizable.Controls.GitLocalRepositoryGroupBox_Text;
		}
	}
}
