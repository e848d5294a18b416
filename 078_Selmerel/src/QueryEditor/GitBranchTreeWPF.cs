/*
 * Shows Git branches as a two-level WPF tree: a fixed local root and a fixed remote root, each
 * filled with one leaf per branch name read from the Git controller. RefreshView reads local
 * branches, remote branches and the current branch on a worker thread. After that await it
 * rebuilds both root lists, expands everything and marks the matching local leaf as current, which
 * switches it to the active icon and italic text. Right-click menus come from
 * GitBranchesMenuBuilder, and any exception raised while building or showing one is reported as a
 * toast instead of being thrown.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.ImageList;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Top-level grouping node for local branches; its children are the GitLocalBranchNode leaves
    /// that PopulateLocalBranches adds.
    /// </summary>
    public class GitLocalBranchRoot : TreeViewNode
    {
        public GitLocalBranchRoot()
            : base("Local Branches", null)
        {
            ImageKey = Localizable.Images.GitBranchLocalRoot;
        }
    }

    /// <summary>
    /// Top-level grouping node for remote branches; its children are the GitRemoteBranchNode leaves
    /// that PopulateRemoteBranches adds.
    /// </summary>
    public class GitRemoteBranchRoot : TreeViewNode
    {
        public GitRemoteBranchRoot()
            : base("Remote Branches", null)
        {
            ImageKey = Localizable.Images.GitBranchRemoteRoot;
        }
    }

    /// <summary>
    /// Base for branch leaves; the node text is the branch name, which HighlightCurrentBranchNode
    /// compares with the current branch.
    /// </summary>
    public abstract class GitBranchNode : TreeViewNode
    {
        public abstract bool IsRemote { get; }

        protected GitBranchNode(string branchName)
            : base(branchName, null)
        {
            ImageKey = Localizable.Images.GitNonActiveActiveBranch;
        }
    }

    public class GitLocalBranchNode : GitBranchNode
    {
        /// <summary>
        /// Backing flag; change it only through IsCurrent so that font and icon stay in step with
        /// it.
        /// </summary>
        private bool _IsCurrent;

        public GitLocalBranchNode(string branchName)
            : base(branchName)
        {
            SetNodeIcon();
        }

        public override bool IsRemote => false;

        public bool IsCurrent
        {
            get => _IsCurrent;
            // Setting true gives italic text and the active icon, and setting false restores
            // normal text and the non-active icon. A refresh builds new nodes, so each leaf starts
            // as non-current.
            set
            {
                _IsCurrent = value;
                SetNodeFont();
                SetNodeIcon();
            }
        }

        private void SetNodeIcon()
        {
            ImageKey = _IsCurrent
                ? Localizable.Images.GitActiveBranch
                : Localizable.Images.GitNonActiveActiveBranch;
        }

        private void SetNodeFont()
        {
            FontStyle = _IsCurrent
                ? FontStyles.Italic
                : FontStyles.Normal;
        }
    }

    public class GitRemoteBranchNode : GitBranchNode
    {
        public GitRemoteBranchNode(string branchName)
            : base(branchName)
        { }

        public override bool IsRemote => true;
    }

    public class GitBranchTreeWPF : TreeViewWPF
    {
        /// <summary>
        /// Both roots are created once in the constructor; ClearView and the populate methods only
        /// clear their children and never replace the roots.
        /// </summary>
        private GitLocalBranchRoot LocalBranchRoot;
        private GitRemoteBranchRoot RemoteBranchRoot;

        /// <summary>
        /// Written by FetchData on a worker thread and read only after the await in RefreshView. A
        /// null list leaves its root empty, because the populate methods use ?.
        /// </summary>
        private IEnumerable<string> LocalBranches { get; set; }
        private IEnumerable<string> RemoteBranches { get; set; }
        private string CurrentBranch { get; set;}

        /// <summary>
        /// Read from the shared context on each access, so FetchData uses whichever controller is
        /// set at the moment it runs.
        /// </summary>
        private IGitController GitController => JaldaLinContext.GitController;

        public GitBranchTreeWPF()
        {
            InstantiateRoots();
            SetImages();
        }

        private void InstantiateRoots()
        {
            // Clearing first leaves the two roots as the only top-level items.
            Items.Clear();

            LocalBranchRoot = new GitLocalBranchRoot();
            Items.Add(LocalBranchRoot);

            RemoteBranchRoot = new GitRemoteBranchRoot();
            Items.Add(RemoteBranchRoot);
        }

        /// <summary>
        /// Order matters: data is fetched before populating, and highlighting runs last because it
        /// needs the local leaves. Example: local [main, dev], remote [origin/main], current dev
        /// gives two local leaves and one remote leaf, all expanded, with dev italic and showing
        /// the active icon.
        /// </summary>
        public async Task RefreshView()
        {
            // The controller calls run off the caller's thread; the tree is touched only after
            // this await returns.
            await FetchDataAsync();

            PopulateLocalBranches();
            PopulateRemoteBranches();
            ExpandAll();
            HighlightCurrentBranchNode();
        }
        
        /// <summary>
        /// Empties both branch lists but keeps the two root nodes in the tree.
        /// </summary>
        public void ClearView()
        {
            LocalBranchRoot.Items.Clear();
            RemoteBranchRoot.Items.Clear();
        }
        
        private async Task FetchDataAsync()
        {
            await Task.Run(FetchData);
        }

        /// <summary>
        /// Runs inside Task.Run, so it only stores results in the three properties and never
        /// touches tree items.
        /// </summary>
        private void FetchData()
        {
            LocalBranches = GitController.GetBranches(false);
            RemoteBranches = GitController.GetBranches(true);
            CurrentBranch = GitController.GetCurrentBranch();
        }
        
        private void PopulateLocalBranches()
        {
            LocalBranchRoot.Items.Clear();
            // Clearing before adding stops repeated refreshes from duplicating leaves.
            LocalBranches?.ForEach(branch => LocalBranchRoot.Items.Add(new GitLocalBranchNode(branch)));
        }

        private void PopulateRemoteBranches()
        {
            RemoteBranchRoot.Items.Clear();
            RemoteBranches?.ForEach(branch => RemoteBranchRoot.Items.Add(new GitRemoteBranchNode(branch)));
        }
        
        /// <summary>
        /// Registers, under its key, the image for each of the four keys that the node classes
        /// assign to ImageKey, and installs this list as the tree's ImageList.
        /// </summary>
        private void SetImages()
        {
            var imageList = new ImageListWPF();

            imageList.Images.Add(Localizable.Images.GitActiveBranch, IconManager.GetImage(Localizable.Images.GitActiveBranch));
            imageList.Images.Add(Localizable.Images.GitNonActiveActiveBranch, IconManager.GetImage(Localizable.Images.GitNonActiveActiveBranch));
            imageList.Images.Add(Localizable.Images.GitBranchLocalRoot, IconManager.GetImage(Localizable.Images.GitBranchLocalRoot));
            imageList.Images.Add(Localizable.Images.GitBranchRemoteRoot, IconManager.GetImage(Localizable.Images.GitBranchRemoteRoot));
            
            ImageList = imageList;
        }

        /// <summary>
        /// A null node means the click hit no item, so no menu is shown.
        /// </summary>
        protected override void ShowPopupMenu(TreeViewItem node)
        {
            if (node is null)
            {
                return;
            }

            try
            {
                // A null menu from the builder means the node has no menu, and nothing is shown.
                GetPopupMenu(node)?.Show(this);
            }
            catch (Exception error)
            {
                ToastNotification.ShowError(error);
            }
        }
        
        /// <summary>
        /// A new builder is created for each request.
        /// </summary>
        private static PopupMenuBase? GetPopupMenu(TreeViewItem node)
        {
            var popupBuilder = new GitBranchesMenuBuilder();
            return popupBuilder.BuildPopupMenu(node);
        }

        /// <summary>
        /// string.Equals here compares ordinally and is case-sensitive, and the loop stops at the
        /// first match. If no local branch matches, or CurrentBranch is null, no leaf is marked.
        /// </summary>
        private void HighlightCurrentBranchNode()
        {
            foreach (GitLocalBranchNode localBranchNode in LocalBranchRoot.Nodes)
            {
                if (string.Equals(localBranchNode.Text, CurrentBranch))
                {
                    localBranchNode.IsCurrent = true;
                    return;
                }
            }
        }
    }
}
