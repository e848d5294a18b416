/*
 * Dialog that clones a remote Git repository into a local working directory after the user presses
 * OK. It reads the directory and the remote from two child controls. If validation or cloning
 * throws, the window stays open and an error toast is shown.
 */
using System;
using System.ComponentModel;
using Selmerel.Core.Versioning.Git;
using Selmerel.WindowsControls;
using Selmerel.QueryEditor.Git.Managers;
using Selmerel.BaseControls;

namespace Selmerel.QueryEditor
{
	public partial class GitCloneRepositoryFormWPF : OKCancelDialogFormWPF
	{
		private readonly GitRepositoryManager _RepositoryManager;
		/// <summary>
		/// True only while the OK handler's Close call runs, so only that close starts a clone. The
		/// Close issued after cloning finds it false and passes through the early return.
		/// </summary>
		private bool _FromUserInput;
		public GitCloneRepositoryFormWPF()
		{
			InitializeComponent();
			_RepositoryManager = new GitRepositoryManager();
			Closing += FormGitCloneRepository_FormClosing;
		}

		public override bool ShowMinimiseButton => false;
		public override bool ShowMaximizeButton => false;
		public override bool ShowRestoreButton => false;

		private async void FormGitCloneRepository_FormClosing(object sender, CancelEventArgs e)
		{
			try
			{
				if (sender is not GitCloneRepositoryFormWPF form || form.DialogResult == false || !_FromUserInput)
				{
					return;
				}

				ValidateForm();
				// Cancel has to be set before the await, because the Closing event returns to its
				// caller at the first await.
				e.Cancel = true;
				await _RepositoryManager.CloneRepository(WorkingDir, Remote);
				Close();
			}
			catch (Exception exception)
			{
				e.Cancel = true;
				ToastNotification.ShowError(exception);
			}
		}

		protected override void bitmapButtonOK_Click(object sender, EventArgs e)
		{
			_FromUserInput = true;
			Close();
			_FromUserInput = false;
		}

		private string WorkingDir => gitLocalRepositoryControl1.GetWorkingDirectory();
		private GitRemote Remote => gitAddRemoteControl1.GetRemoteInfo();

		private void ValidateForm()
		{
			gitLocalRepositoryControl1.ValidateControl();
			gitAddRemoteControl1.ValidateControl();
		}
	}
}
