/*
 * Dialog that initialises a new Git repository in a chosen working directory. Closing with OK is
 * cancelled while the repository is created asynchronously, and the window is closed again through
 * DialogResult once creation succeeds. Failures show a toast and leave the window open.
 */
using System;
using System.ComponentModel;
using Selmerel.WindowsControls;
using Selmerel.QueryEditor.Git.Managers;
using Selmerel.BaseControls;

namespace Selmerel.QueryEditor
{
	public partial class GitCreateRepositoryFormWPF : OKCancelDialogFormWPF
	{
		private readonly GitRepositoryManager _RepositoryManager;
		/// <summary>
		/// Set after a successful create so that the second Closing, raised by setting
		/// DialogResult, is let through instead of creating the repository again.
		/// </summary>
		private bool _RepositoryCreated;
		public GitCreateRepositoryFormWPF()
		{
			InitializeComponent();
			_RepositoryManager = new GitRepositoryManager();
			Closing += FormGitCreateRepository_FormClosing;
		}

		public override bool ShowMinimiseButton => false;
		public override bool ShowMaximizeButton => false;
		public override bool ShowRestoreButton => false;

		private string WorkingDir => gitLocalRepositoryControl1.GetWorkingDirectory();
		private async void FormGitCreateRepository_FormClosing(object sender, CancelEventArgs e)
		{
			if ((sender as GitCreateRepositoryFormWPF)?.DialogResult != true || _RepositoryCreated)
			{
				return;
			}

			// The close is cancelled up front because the event has already returned by the time
			// the await completes.
			e.Cancel = true;
			try
			{
				ValidateForm();
				await _RepositoryManager.CreateRepository(WorkingDir);
				_RepositoryCreated = true;
				DialogResult = true;
			}
			catch (Exception exception)
			{
				ToastNotification.ShowError(exception);
			}
		}

		private void ValidateForm()
		{
			gitLocalRepositoryControl1.ValidateControl();
		}
	}
}
