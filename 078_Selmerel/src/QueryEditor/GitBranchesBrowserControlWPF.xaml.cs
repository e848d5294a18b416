/*
 * Shows the branches of the open Git repository in a dockable panel with a toolbar, a branch tree
 * and a label that names the repository. RefreshControl is the entry point. It moves the work onto
 * the UI thread if needed, then either reloads the tree, toolbar and label from the shared Git
 * controller or clears them when no repository is open. Refresh errors are shown as toast
 * notifications and are not passed to the caller.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor.Git.Managers;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Interaction logic for GitBranchesBrowserControlWPF.xaml
	/// </summary>
	public partial class GitBranchesBrowserControlWPF : BaseDockableControlWithBannerWPF, IGitBrowser
	{
		/// <summary>
		/// Read on every access, so a repository opened or closed elsewhere is picked up by the
		/// next refresh.
		/// </summary>
		private IGitController GitController => JaldaLinContext.GitController;

		public GitBranchesBrowserControlWPF()
		{
			InitializeComponent();
			BuildToolbar();
			// The tooltip starts empty; the label is filled only after the first refresh.
			SetRepoLabelTooltip(string.Empty);
		}

		/// <summary>
		/// Declared async void so callers can start a refresh without awaiting it, which makes this
		/// catch the only place refresh errors appear.
		/// </summary>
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

		private void BuildToolbar()
		{
			var builder = new GitBranchesToolbarBuilder();
			builder.BuildBrowserToolbar(gitBranchesToolbar, this);
			RefreshToolbar();
		}

		private async Task PerformRefresh()
		{
			if (!Dispatcher.CheckAccess())
			{
				// Re-enters through RefreshControl on the UI thread, so the repository check and
				// the error toast both run there.
				await Dispatcher.InvokeAsync(RefreshControl);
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
			await gitBranchTree.RefreshView();
			RefreshToolbar();
			RefreshRepoLabel();
		}

		private void ClearControls()
		{
			gitBranchTree.ClearView();
			RefreshToolbar();
			ClearRepoLabel();
		}

		private void RefreshToolbar()
		{
			// Recomputes the enabled state of every command link. It runs after both refresh and
			// clear, so the commands follow whether a repository is open.
			IdeManager.Instance.RefreshEnabledDisabled(gitBranchesToolbar.CommandLinks);
		}

		private void RefreshRepoLabel()
		{
			var repoPath = GitController.GetWorkingDirectory();
			var repoName = FilePath.GetFolderName(repoPath, false);
			repositoryLabel.Content = GetRepoLabelText(repoName);
			// The label shows only the folder name, while the tooltip holds the full
			// working-directory path.
			SetRepoLabelTooltip(repoPath);
		}

		private void ClearRepoLabel()
		{
			repositoryLabel.Content = string.Empty;
			SetRepoLabelTooltip(string.Empty);
		}

		private void SetRepoLabelTooltip(string repoName)
		{
			repositoryLabel.ToolTip = repoName;
		}

		/// <summary>
		/// Builds the localized label text followed by ": " and the name; for a folder named
		/// Reports, the text ends in ": Reports".
		/// </summary>
		private string GetRepoLabelText(string repoName)
		{
			StringBuilder text = new StringBuilder();
			text.Append(Localizable.Strings.GitRepository);
			text.Append(":");
			text.Append(" ");
			text.Append(repoName);
			return text.ToString();
		}
	}
}
