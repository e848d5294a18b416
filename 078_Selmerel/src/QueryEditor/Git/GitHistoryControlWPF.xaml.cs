/*
 * Lists a branch's recent commits and reports which one the user picks. RefreshView loads the
 * history on a worker thread, rebinds the list and clears the selection. A mouse-up over the
 * selected row either raises OnSelectedCommitChanged for a left click on a new commit or opens a
 * context menu for a right click. The mouse handler and DataContext are set on Loaded, and the
 * handler is removed on Unloaded. None of this is wired up in design mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.WPFWrappers.BarControls;

namespace Selmerel.QueryEditor.Git
{
    /// <summary>
    /// Interaction logic for GitHistoryControlWPF.xaml
    /// </summary>
    public partial class GitHistoryControlWPF : BaseUserControlWPF
    {
        public ObservableCollection<GitCommit> Commits { get; set; }
        /// <summary>
        /// Raised only when a left click picks a commit whose SHA differs from SelectedCommitSha;
        /// subscribers read SelectedCommitSha to get the new value.
        /// </summary>
        public new event GitHistoryControlEventHandler OnSelectedCommitChanged;
        /// <summary>
        /// An empty string means no commit is picked; it is reset on every refresh.
        /// </summary>
        public string SelectedCommitSha { get; private set; } = string.Empty;
        public delegate void GitHistoryControlEventHandler(GitHistoryControlWPF source, EventArgs e);
        private IGitController GitController => JaldaLinContext.GitController;

        public GitHistoryControlWPF()
        {
            InitializeComponent();
            // In the designer no events or toolbar are set up, so the control renders without
            // touching the Git controller.
            if (DesignMode) return;
            this.Loaded += GitHistoryControlWPF_Loaded;
            this.Unloaded += GitHistoryControlWPF_Unloaded;
            BuildToolbar();
        }

        private void GitHistoryControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            ListView.MouseUp -= GitHistoryControl_MouseClick;
        }

        private void GitHistoryControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            DataContext = this;

            ListView.MouseUp += GitHistoryControl_MouseClick;
        }

        public async Task RefreshView(string branchName = null, int commitCount = 50)
        {
            var branchHistory = await GetBranchHistory(branchName, commitCount);

            // The collection is replaced rather than edited, so ItemsSource is assigned again.
            // Clearing the SHA means a click on the same commit after a refresh raises the event
            // again.
            Commits = new ObservableCollection<GitCommit>(branchHistory);
            SelectedCommitSha = string.Empty;
            ListView.ItemsSource = Commits;
            // Lets the toolbar commands check again whether they should be enabled, now that the
            // list has changed.
            IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar.CommandLinks);
        }

        private void BuildToolbar()
        {
            var toolbarBuilder = new GitHistoryToolbarBuilder();
            toolbarBuilder.BuildToolbar(selmerelToolbar);
        }

        private void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // The tooltip text is built only when the tooltip opens, from the commit bound to that
            // text block.
            if (sender is TextBlock textBlock)
                if (textBlock.DataContext is GitCommit commit)
                    textBlock.ToolTip = $"Commit: {commit.CommitSha}\nAuthor: {commit.CommitterInfo.Name} <{commit.CommitterInfo.Email}>\nDate: {commit.CommitTime}\nMessage: {commit.Message}".Trim();
        }

        private async Task<IEnumerable<GitCommit>> GetBranchHistory(
            string branchName = null,
            int commitCount = 50)
        {
            // Task.Run moves the Git query off the UI thread. A null branch name is passed to the
            // controller unchanged.
            return await Task.Run(() => GitController.GetBranchHistory(branchName, commitCount));
        }

        private void GitHistoryControl_MouseClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            var selectedCommit = GetSelectedCommit(mouseButtonEventArgs);
            // A click counts only when it lands on the selected row; any other click is marked
            // handled and nothing else happens.
            if (selectedCommit is not null)
                PerformOnMouseClick(selectedCommit, mouseButtonEventArgs);
            else
                mouseButtonEventArgs.Handled = true;
        }

        private GitCommit GetSelectedCommit(MouseButtonEventArgs e)
        {
            // The selected item's container must report IsMouseOver. A click on a blank part of
            // the list while a row stays selected therefore returns null.
            if (ListView.SelectedItem != null 
                && ListView.ItemContainerGenerator.ContainerFromItem(ListView.SelectedItem) 
                is ListViewItem { IsMouseOver: true } item 
                && item.DataContext is GitCommit selectedCommit)
            {
                return selectedCommit;
            }

            return null;
        }
        
        private void PerformOnMouseClick(GitCommit commit, MouseButtonEventArgs e)
        {
            // Other buttons, such as the middle button, fall through and do nothing.
            switch (e.ChangedButton)
            {
                case MouseButton.Left:
                    InvokeShowGitCommitTreeEvent(commit);
                    break;

                case MouseButton.Right:
                    ShowPopupMenu(commit, e.GetPosition(this));
                    break;
            }
        }

        private void InvokeShowGitCommitTreeEvent(GitCommit commit)
        {
            // Repeated left clicks on the same commit don't raise the event again.
            if (IsSameCommit(commit)) return;

            SelectedCommitSha = commit.CommitSha;

            OnSelectedCommitChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ShowPopupMenu(GitCommit commit, Point point)
        {
            var popupMenu = GetPopupMenu(commit);
            popupMenu.Show(this);
        }

        private WPFPopupMenu GetPopupMenu(GitCommit commit)
        {
            var menuBuilder = new GitHistoryMenuBuilder();
            return menuBuilder.BuildPopupMenu(commit);
        }

        private bool IsSameCommit(GitCommit commit)
        {
            return string.Equals(commit.CommitSha, SelectedCommitSha);
        }
    }
}
