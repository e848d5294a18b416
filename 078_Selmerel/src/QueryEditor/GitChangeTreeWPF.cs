/*
 * Tree control that shows the working copy's Git changes under Staged and Unstaged roots, plus a
 * Conflicted root while conflicts exist. RefreshView fetches repository status and conflicts on a
 * worker thread into two properties. It then repopulates each root in turn, clearing it first and
 * refreshing its tooltip, and finally expands everything. The conflict root is created once and is
 * attached to Items only when there are conflicts. Renaming is cancelled for every node, and a
 * context menu is built for each item the user clicks.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.ImageList;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.QueryEditor
{
    public class GitChangeTreeWPF : TreeViewWPF
    {
        /// <summary>
        /// Not added to Items at construction; PopulateConflictRootNode attaches it and detaches it
        /// again when there are no conflicts.
        /// </summary>
        private GitChangeTreeRootNodeConflict _conflictRootNode;
        private GitChangeTreeRootNodeStaged _stagedRootNode;
        private GitChangeTreeRootNodeUnstaged _unstagedRootNode;

        public GitChangeTreeWPF()
        {
            InstantiateRoots();
            ImageList = GetImageList();
            BeforeRenameEdit += GitChangeTreeWPF_BeforeRenameEdit;
        }

        private void GitChangeTreeWPF_BeforeRenameEdit(object sender, RenameNodeEventArgs e)
        {
            // Cancelling here blocks label editing on every node, roots included.
            e.CancelEdit = true;
        }

        private IGitController GitController => JaldaLinContext.GitController;

        /// <summary>
        /// Set by FetchData on a worker thread and read afterwards by the populate methods; a null
        /// status leaves both Staged and Unstaged empty.
        /// </summary>
        private GitRepoStatusInfo GitStatus { get; set; }
        private IEnumerable<GitConflict> GitConflicts { get; set; }

        public IEnumerable<string> GetStagedFiles()
        {
            return _stagedRootNode.GetFilePaths();
        }

        public IEnumerable<string> GetUnstagedFiles()
        {
            return _unstagedRootNode.GetFilePaths();
        }

        public IEnumerable<string> GetConflictFiles()
        {
            return _conflictRootNode.GetFilePaths();
        }

        private void InstantiateRoots()
        {
            // Items is cleared first so that the shown roots match the three fields, with Staged
            // ahead of Unstaged.
            Items.Clear();

            _stagedRootNode = new GitChangeTreeRootNodeStaged();
            Items.Add(_stagedRootNode);

            _unstagedRootNode = new GitChangeTreeRootNodeUnstaged();
            Items.Add(_unstagedRootNode);

            _conflictRootNode = new GitChangeTreeRootNodeConflict();
        }

        public async Task RefreshView()
        {
            // The fetch must finish first, because each populate method reads the GitStatus and
            // GitConflicts it sets.
            await FetchDataAsync();
            await PopulateStagedRootNode();
            await PopulateUnstagedRootNode();
            await PopulateConflictRootNode();
            ExpandAll();
        }

        public void ClearView()
        {
            _stagedRootNode.Items.Clear();
            _unstagedRootNode.Items.Clear();
            _conflictRootNode.Items.Clear();
            
            // Detaching the conflict root leaves a cleared view with only the Staged and Unstaged
            // roots.
            RemoveRootNode(_conflictRootNode);
        }

        private async Task FetchDataAsync()
        {
            await Task.Run(FetchData);
        }

        private void FetchData()
        {
            GitStatus = GitController.GetRepositoryStatus();
            GitConflicts = GitController.GetConflicts();
        }

        private async Task PopulateStagedRootNode()
        {
            _stagedRootNode.Items.Clear();

            if (GitStatus == null)
            {
                return;
            }

            // Four lists feed one root; a path that appears in more than one list is shown once,
            // because AddNode skips duplicate text.
            _stagedRootNode.AddNodes(GitStatus.RenamedInIndexFiles);
            _stagedRootNode.AddNodes(GitStatus.StagedFiles);
            _stagedRootNode.AddNodes(GitStatus.AddedFiles);
            _stagedRootNode.AddNodes(GitStatus.RemovedFiles);
            await _stagedRootNode.RefreshNode();
        }

        private async Task PopulateUnstagedRootNode()
        {
            _unstagedRootNode.Items.Clear();

            if (GitStatus == null)
            {
                return;
            }

            // The unstaged root shows entries in batches of 500 behind a "Load More..." node, and
            // later calls queue behind entries still pending.
            _unstagedRootNode.AddNodes(GitStatus.RenamedInWorkDirFiles);
            _unstagedRootNode.AddNodes(GitStatus.ModifiedFiles);
            _unstagedRootNode.AddNodes(GitStatus.MissingFiles);
            _unstagedRootNode.AddNodes(GitStatus.UntrackedFiles);
            await _unstagedRootNode.RefreshNode();
        }

        private async Task PopulateConflictRootNode()
        {
            // The root is attached before it is filled so that it stays in place across refreshes;
            // it is detached below when there are no conflicts.
            AddRootNode(_conflictRootNode);
            _conflictRootNode.Items.Clear();

            // A null result from the controller is treated as an empty conflict list.
            GitConflicts ??= new List<GitConflict>();

            _conflictRootNode.AddNodes(GitConflicts);

            if (!GitConflicts.Any())
            {
                RemoveRootNode(_conflictRootNode);
            }
            
            // Runs even after the root was detached; with no children the tooltip becomes null.
            await _conflictRootNode.RefreshNode();
        }

        private void AddRootNode(GitChangeTreeNode node)
        {
            // The guard keeps repeated refreshes from adding the same root twice.
            if (!Items.Contains(node))
            {
                Items.Add(node);
            }
        }

        private void RemoveRootNode(GitChangeTreeNode node)
        {
            if (Items.Contains(node))
            {
                Items.Remove(node);
            }
        }

        protected override void ShowPopupMenu(System.Windows.Controls.TreeViewItem nodes)
        {
            if (nodes == null)
            {
                return;
            }

            // If the builder returns null, no menu is shown.
            GetPopupMenu(nodes)?.Show(this);
        }

        private PopupMenuBase GetPopupMenu(System.Windows.Controls.TreeViewItem nodes)
        {
            var menu = new GitChangesMenuBuilder();
            return menu.BuildPopupMenu(nodes);
        }

        private ImageListWPF GetImageList()
        {
            ImageListWPF imageList = new ImageListWPF();

            foreach (var imageKey in GetImageKeys())
            {
                var image = IconManager.GetImage(imageKey);

                // Keys for which IconManager returns no image are left out of the list.
                if (image != null)
                {
                    imageList.Images.Add(imageKey, image);
                }
            }

            return imageList;
        }

        private IEnumerable<string> GetImageKeys()
        {
            // Lists the keys that GetFileIcon and the three root constructors assign, including
            // the missing-icon fallback.
            return new List<string>
            {
                Localizable.Images.GitAddedFile,
                Localizable.Images.GitRootConflicted,
                Localizable.Images.GitRootStaged,
                Localizable.Images.GitRootUnstaged,
                Localizable.Images.GitDeletedFile,
                Localizable.Images.GitModifiedFile,
                Localizable.Images.GitConflictedFile,
                Localizable.Images.GitRenamedFile,
                Localizable.Images.IconMissing16,
            };
        }
    }
}
