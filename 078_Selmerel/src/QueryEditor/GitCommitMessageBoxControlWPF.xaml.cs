/*
 * Drives committing from the changes view. The user types a message, and Commit or Commit and Push
 * runs the commit through the shared Git controller after validation. Staged and conflicted files
 * are read through the owning changes browser, which must assign _GitChangesBrowserControl before
 * any refresh or commit. Button enablement and the hint label are recomputed whenever the text
 * changes or the owner refreshes the view. After a commit, OnAfterCommit is raised; after a
 * successful push, the view is refreshed and OnAfterPush is awaited, which the owner uses to start
 * deployment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor.Git.Managers;
using Selmerel.WindowsControls;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Interaction logic for GitCommitMessageBoxControlWPF.xaml
	/// </summary>
	public partial class GitCommitMessageBoxControlWPF : BaseUserControlWPF
	{
		private readonly GitBrowsersManager _BrowsersManager;
		private readonly GitFileManager _FileManager;
        /// <summary>
        /// Assigned by the GitChangesBrowserControlWPF constructor; StagedFiles and ConflictedFiles
        /// dereference it.
        /// </summary>
        internal GitChangesBrowserControlWPF _GitChangesBrowserControl;
		/// <summary>
		/// True for any character, including spaces, so whitespace-only text can enable the buttons
		/// but is rejected later by ValidateCommitMessage.
		/// </summary>
		private bool HasMessage => gitCommitMessageTextBox.Text.Any();
		private IEnumerable<string> StagedFiles => _GitChangesBrowserControl.GitChangeTree.GetStagedFiles();
		private IEnumerable<string> ConflictedFiles => _GitChangesBrowserControl.GitChangeTree.GetConflictFiles();
		internal event EventHandler OnAfterCommit;
		private static IGitController GitController => JaldaLinContext.GitController;

		/// <summary>
		/// A Task-returning delegate, so the Commit and Push handler can await its subscribers
		/// before it finishes.
		/// </summary>
		internal delegate Task AfterPush(object sender, EventArgs e);
		internal event AfterPush OnAfterPush;
		public GitCommitMessageBoxControlWPF()
		{
			InitializeComponent();
			_BrowsersManager = new GitBrowsersManager(false);
			_FileManager     = new GitFileManager();
			AssignEvents();
			// Both buttons start disabled until the first refresh or text change evaluates them.
			DisableButtons();
		}

        private void AssignEvents()
        {
			commitAndPushBtn.Click += CommitAndPushBtn_Click;
			commitBtn.Click += CommitBtn_Click;
			gitCommitMessageTextBox.TextChanged += GitCommitMessageTextBox_TextChanged;
			gitCommitMessageTextBox.LostFocus += GitCommitMessageTextBox_LostFocus;
			hintLabel.MouseLeftButtonUp += HintLabel_Click;
		}

		private void GitCommitMessageTextBox_LostFocus(object sender, EventArgs e)
		{
			hintLabel.Visibility = !HasMessage ? Visibility.Visible : Visibility.Collapsed;
		}

		private void DisableButtons()
		{
			commitAndPushBtn.IsEnabled = false;
			commitBtn.IsEnabled = false;
		}

		private void HintLabel_Click(object sender, EventArgs e)
		{
			gitCommitMessageTextBox.Focus();
		}

		private void GitCommitMessageTextBox_TextChanged(object sender, EventArgs e)
		{
			try
			{
				// Skipped when no repository is open, because evaluating the buttons reads staged
				// files and repository info.
				if(GitController.IsRepositoryOpen)
				{
					ToggleCommitButtonsAndHintLabel();
				}
			}
			catch (Exception exception)
			{
				ToastNotification.ShowError(exception);
			}
		}

		private void CommitBtn_Click(object sender, EventArgs e)
		{
			try
			{
				if(StartCommit())
				{
					ToastNotification.ShowSuccess(Localizable.Messages.GitCommitOnSuccessMessage.Text);
				}
			}
			catch (Exception exception)
			{
				ToastNotification.ShowError(exception);
			}
		}

		/// <summary>
		/// Runs in order: commit, push, refresh, success toast, then after-push subscribers. If the
		/// push fails, the commit has already been made, and the error is shown.
		/// </summary>
		private async void CommitAndPushBtn_Click(object sender, EventArgs e)
		{
			try
			{
				if (StartCommit())
				{ 
					await Push();
					ToastNotification.ShowSuccess(Localizable.Messages.GitCommitPushOnSuccessMessage.Text);
					await InvokeAfterPush();	
				}
			}
			catch (Exception exception)
			{
				ToastNotification.ShowError(exception);
			}
		}

		/// <summary>
		/// Returns false only when the user does not answer Yes to the file-size warning; an empty
		/// message or no staged files throws instead. During a merge, the staged-file and size
		/// checks are skipped.
		/// </summary>
		private bool StartCommit()
		{
			ValidateCommitMessage();

			if(!IsMergeInProgress())
			{
				var files = StagedFiles.ToList();
				var warningResult = ValidateSelectedFiles(files);
				if(warningResult != MessageBoxResult.Yes)
				{
					return false;
				}
			}

			Commit();
			// Clearing the text raises TextChanged, which recomputes the buttons and the hint
			// after the commit.
			EmptyCommitMessageBox();
			return true;
		}

		private void Commit()
		{
			var commitMessage = gitCommitMessageTextBox.Text;
			GitController.Commit(commitMessage);
			// Raised synchronously after the controller's Commit returns; the owner refreshes its
			// whole view in response.
			OnAfterCommit?.Invoke(this, EventArgs.Empty);
		}

		private async Task Push()
		{
			await GitController.PushAsync();
			// Reached only after PushAsync completes; a failed push throws before this refresh.
			await _BrowsersManager.RefreshGitChangesControl(); 
		}

		public async Task InvokeAfterPush()
		{
			await OnAfterPush?.Invoke(this, EventArgs.Empty);
		}

		private void EmptyCommitMessageBox()
		{
			gitCommitMessageTextBox.Text = string.Empty;
		}

		public void RefreshView()
		{
			ToggleCommitButtonsAndHintLabel();
		}

		public void ClearView()
		{
			commitAndPushBtn.IsEnabled = false;
			commitBtn.IsEnabled = false;
			hintLabel.Visibility = Visibility.Visible;
			gitCommitMessageTextBox.Text = string.Empty;
		}

		private void ToggleCommitButtonsAndHintLabel()
		{
			bool hasStagedFiles     = StagedFiles.Any();
			bool hasConflictedFiles = ConflictedFiles.Any();

			// Worked example: message "fix", 2 staged files and 0 conflicts enables both buttons.
			// Any conflict disables both, except that a merge in progress enables Commit alone,
			// even with no message.
			commitAndPushBtn.IsEnabled = HasMessage && hasStagedFiles
									  && !hasConflictedFiles;

			commitBtn.IsEnabled = (HasMessage && hasStagedFiles
							   && !hasConflictedFiles)
						|| IsMergeInProgress();

			hintLabel.Visibility = !HasMessage ? Visibility.Visible : Visibility.Collapsed;
		}

		private void ValidateCommitMessage()
		{
			if(string.IsNullOrWhiteSpace(gitCommitMessageTextBox.Text))
			{
				throw new GitException(Localizable.Messages.GitEmptyCommitMessageExceptionMessage.Text);
			}
		}

		private MessageBoxResult ValidateSelectedFiles(List<string> files)
		{
			// An empty staging area stops the commit with a GitException.
			if(files != null && !files.Any())
			{
				throw new GitException(Localizable.Messages.GitNoFilesStagedForCommitExceptionMessage.Text);
			}

			// Staged paths are combined with the working directory to give absolute paths for the
			// size check.
			var absoluteFilePaths = _FileManager.GetAbsolutePaths(GitController.GetWorkingDirectory(), files);

			// The returned dialog result decides whether StartCommit continues; only Yes lets it
			// go on.
			return _FileManager.GitFileSizeLimitExceedsShowWarning(absoluteFilePaths);
		}

		private bool IsMergeInProgress()
		{
			// Queried fresh on each call, so ToggleCommitButtonsAndHintLabel and StartCommit each
			// ask the controller again.
			var repositoryInfo = GitController.GetRepositoryInfo();
			return repositoryInfo.CurrentOperation == GitCurrentOperation.Merge;
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			hintLabel.Content = Localizable.Controls.GitCommitMessageHintLabel_Text;
			commitBtn.Content = Localizable.Controls.GitCommitBtn_Text;
			commitAndPushBtn.Content = Localizable.Controls.GitCommitAndPushBtn_Text;
		}
	}
}
