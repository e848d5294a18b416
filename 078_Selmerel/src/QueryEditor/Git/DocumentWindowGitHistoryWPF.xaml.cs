/*
 * Shows a branch's commit history next to a commit tree in one document window and keeps the two
 * in step. RefreshView needs BranchName set first; it reloads the history list and then resets the
 * tree. Picking a commit in the history refreshes the tree for that commit. A commit made in the
 * changes browser reaches this window through the browsers manager and triggers a full refresh.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.QueryEditor.Git.Managers;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor.Git
{
    /// <summary>
    /// Interaction logic for DocumentWindowGitHistoryWPF.xaml
    /// </summary>
    public partial class DocumentWindowGitHistoryWPF : DocumentWindowBaseWPF
    {
        private readonly GitBrowsersManager _BrowsersManager;
        public string BranchName { get; set; } = string.Empty;
        
        public DocumentWindowGitHistoryWPF(IDocumentWindow holder) : base(holder)
        {
            InitializeComponent();
            // listenEvents: true makes the manager subscribe to the changes browser's commit
            // event, so this window hears about commits made elsewhere.
            _BrowsersManager = new GitBrowsersManager(listenEvents: true);
            RegisterEvents();
        }

        /// <summary>
        /// The default of 50 is passed to the history query as the number of commits to load. An
        /// empty branch name throws before anything is loaded.
        /// </summary>
        public async Task RefreshView(int commitCount = 50)
        {
            if (string.IsNullOrEmpty(BranchName))
                throw new GitException(Messages.GitEmptyBranchNameExceptionMessage.Text);

            await RefreshHistoryControl(BranchName, commitCount);
            await RefreshCommitTreeControl();
        }

        private void RegisterEvents()
        {
            _HistoryControl.OnSelectedCommitChanged += GitHistoryControl_OnSelectedCommitChanged;
            _BrowsersManager.OnAfterCommit += HistoryControlOnAfterCommit;
        }

        /// <summary>
        /// Removing the commit subscription stops the manager from calling into a window that has
        /// closed.
        /// </summary>
        public override void Closed()
        {
            _BrowsersManager.OnAfterCommit -= HistoryControlOnAfterCommit;
        }

        private async void GitHistoryControl_OnSelectedCommitChanged(GitHistoryControlWPF source, EventArgs e)
        {
            await _CommitTree.RefreshView(source.SelectedCommitSha);
        }

        private void OnResize(object sender, EventArgs e)
        {
            SetCommitTreeControlSize();
        }

        /// <summary>
        /// An async void handler can't pass an exception back to whoever raised the event, so the
        /// exception is caught here and shown as a toast error.
        /// </summary>
        private async void HistoryControlOnAfterCommit(object sender, EventArgs e)
        {
            try
            {
                await RefreshView();
            }
            catch (Exception exception)
            {
                ToastNotification.ShowError(exception);
            }
        }

        private async Task RefreshHistoryControl(string branchName, int commitCount)
        {
            await _HistoryControl.RefreshView(branchName, commitCount);
        }

        private async Task RefreshCommitTreeControl()
        {
            await _CommitTree.RefreshView();
        }

        /// <summary>
        /// For example, an ActualWidth of 1200 gives the commit tree a width of 300.
        /// </summary>
        private void SetCommitTreeControlSize()
        {
            var width = GetOneFourthWidthOfDocument();

            _CommitTree.Width = width;
        }

        /// <summary>
        /// One quarter of the window width.
        /// </summary>
        private double GetOneFourthWidthOfDocument() => ActualWidth / 4;
    }
}
