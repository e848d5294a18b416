/*
 * Banner control shown only while the open repository is in the middle of a merge. It lets the
 * user abandon that merge with a hard reset after confirming a yes/no warning.
 */
using System;
using Selmerel.Core;
using System.Windows;
using Selmerel.Localization;
using Selmerel.BaseControls;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	public partial class GitMergeAbortControlWPF : BaseUserControlWPF
	{
		public GitMergeAbortControlWPF()
		{
			InitializeComponent();

			abortButton.Click += AbortButtonOnClick;
		}

		private IGitController GitController => JaldaLinContext.GitController;

		/// <summary>
		/// The host has to call this to update the banner. Visibility and the button's enabled
		/// state both follow whether CurrentOperation is Merge.
		/// </summary>
		public void RefreshView()
		{ 
			var hasUnMergedFiles = GitController.GetRepositoryInfo().CurrentOperation == Selmerel.Core.Versioning.Git.GitCurrentOperation.Merge;
			Visibility = hasUnMergedFiles ? Visibility.Visible : Visibility.Collapsed;
			abortButton.IsEnabled = hasUnMergedFiles;
		}

		/// <summary>
		/// Hides the banner without querying the Git controller.
		/// </summary>
		public void ClearView()
		{
			Visibility = Visibility.Collapsed;
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			abortLabel.Content = Selmerel.Localization.Localizable.Controls.GitMergeAbortLabel_Text;
			abortButton.Content = Selmerel.Localization.Localizable.Controls.GitMergeAbortButton_Text;
		}

		private void AbortButtonOnClick(object sender, EventArgs args)
		{
			try
			{
				var result = InfoBoxWPF.ShowWarningYesNo(Selmerel.Localization.Localizable.Messages.GitMergeAbortWarningMessage.Text);
				// The reset is skipped if the repository is no longer open once the warning is
				// dismissed, or if the answer is not Yes. A hard reset discards uncommitted
				// working-tree changes along with the merge state.
				if(GitController.IsRepositoryOpen && result == MessageBoxResult.Yes)
				{
					GitController.Reset(Selmerel.Core.Versioning.Git.ResetType.Hard);
				}
			}
			catch(Exception exception)
			{
				ToastNotification.ShowError(exception);
			}
		}
	}
}
