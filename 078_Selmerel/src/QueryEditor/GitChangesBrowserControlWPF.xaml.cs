/*
 * Hosts the pending-changes view: a change tree, a toolbar, a merge-abort control and a commit
 * message box, which are refreshed together or cleared together depending on whether a repository
 * is open. The constructor gives the message box a reference to this control, which it uses to
 * read staged and conflicted files, and subscribes to its commit and push events. After a commit,
 * the whole view is refreshed and OnAfterCommit is raised for outside listeners. After a push, the
 * auto deployer is triggered.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Interaction logic for GitChangesBrowserControlWPF.xaml
	/// </summary>
	public partial class GitChangesBrowserControlWPF : BaseDockableControlWithBannerWPF, IGitBrowser
	{
		public GitChangesBrowserControlWPF()
		{
			InitializeComponent();
			// Must be set before the message box reads StagedFiles or ConflictedFiles, because
			// both go through this control's change tree.
			GitCommitMessageBoxControl._GitChangesBrowserControl = this;
			GitCommitMessageBoxControl.OnAfterCommit += GitChangesBrowserControlOnAfterCommit;
			GitCommitMessageBoxControl.OnAfterPush += GitCommitMessageBoxControl_OnAfterPush;
		}

		private IGitController GitController => JaldaLinContext.GitController;

		private async Task GitCommitMessageBoxControl_OnAfterPush(object sender, EventArgs e)
		{
			try
			{
				// A missing deployer is reported as an error toast instead of an exception, and
				// the trigger is skipped.
				if (AutoDeployerBase.Instance == null)
				{
					ToastNotification.ShowError(string.Format(Localizable.Messages.CanNotBeNull.Text, "Instance"));
					return;
				}

				await AutoDeployerBase.Instance.Trigger();
			}

			catch (Exception exception)
			{
				ToastNotification.ShowError(exception);
			}
		}

		public async void RefreshControl()
		{
			try
			{
				await PerformRefresh();
			}
			catch (Exception exception)
			{
				ToastNotification.ShowError(exception);
			}
		}

		public event EventHandler OnAfterCommit;
		private async Task PerformRefresh()
		{
			if (!Dispatcher.CheckAccess())
			{
				// Dispatches back onto the UI thread before the repository state is checked.
				Dispatcher.Invoke(async () =>
				{
					await PerformRefresh();
				});
			}
			else
			{

				if (GitController.IsRepositoryOpen)
				{
					await RefreshControls();
				}
				else
				{
					ClearControls();
				}
			}
		}
		private async Task RefreshControls()
		{
			// The change tree is awaited first, so the message box, refreshed last, counts staged
			// and conflicted files from the reloaded tree.
			await GitChangeTree.RefreshView();
			gitChangesToolbarControl.RefreshView();
			gitMergeAbortControl.RefreshView();
			GitCommitMessageBoxControl.RefreshView();
		}

		private void ClearControls()
		{
			GitChangeTree.ClearView();
			gitChangesToolbarControl.ClearView();
			GitCommitMessageBoxControl.ClearView();
			gitMergeAbortControl.ClearView();
		}

		private void GitChangesBrowserControlOnAfterCommit(object sender, EventArgs e)
		{
			try
			{
				// RefreshControl is not awaited, so OnAfterCommit listeners may run before the
				// refresh finishes.
				RefreshControl();
				OnAfterCommit?.Invoke(this, EventArgs.Empty);
			}
			catch (Exception exception)
			{
				ToastNotification.ShowError(exception);
			}
		}
	}
}
