/*
 * Shows the files of one commit as a folder tree. RefreshView loads the committed files through
 * the controller on a worker thread and clears the single root's children. GitCommitTreeBuilder
 * then turns each path into folder nodes plus a file node, merging segments whose HeaderText
 * matches an existing child. Any failure is shown as an error toast. GitCommitTreeNode exposes its
 * typed children as Nodes, which the builder searches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class GitCommitTree : ObjectTreeWPF
    {
        /// <summary>
        /// The only top-level item; each rebuild clears and refills its children.
        /// </summary>
        private GitCommitTreeRootNode _CommitTreeRootNode;

        public GitCommitTree()
        {
            InstantiateRoot();
            SetImages();
            BeforeRenameEdit += OnBeforeLabelEdit;
        }

        private IGitController GitController => JaldaLinContext.GitController;

        private void InstantiateRoot()
        {
            TreeItems.Clear();
            _CommitTreeRootNode = new GitCommitTreeRootNode(this);

            TreeItems.Add(_CommitTreeRootNode);

        }

        /// <summary>
        /// A null sha is passed through unchanged to GitController.GetCommittedFiles.
        /// </summary>
        public async Task RefreshView(string commitSha = null)
        {
            try
            {
                // Exceptions from the worker thread surface through the await, so fetch and build
                // errors alike end in the toast below.
                PopulateCommitTree(await GetCommittedFiles(commitSha));

                ExpandAll();
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        private async Task<IEnumerable<GitCommittedFile>> GetCommittedFiles(string commitSha)
        {
            return await Task.Run(() => GitController.GetCommittedFiles(commitSha));
        }

        private void PopulateCommitTree(IEnumerable<GitCommittedFile> files)
        {
            // BeginInit and EndInit bracket the rebuild; if BuildTree throws, EndInit is skipped
            // and the exception reaches RefreshView's catch.
            BeginInit();
            _CommitTreeRootNode.TreeItems.Clear();

            var builder = new GitCommitTreeBuilder();
            builder.BuildTree(this, _CommitTreeRootNode, files);

            EndInit();
        }
        
        private void SetImages()
        {
            var imageList = new List<string>
            {
                GitCommitTreeRootNode.RootIcon,
                GitCommitTreeFolderNode.FolderIcon,
                Localizable.Images.GitAddedFile,
                Localizable.Images.GitModifiedFile,
                Localizable.Images.GitDeletedFile,
                Localizable.Images.GitConflictedFile
            };

            // Each key is loaded through IconManager into a 16-by-16 image list.
            ImageList = GitCommitTreeBuilder.SetImages(imageList);
        }

        private void OnBeforeLabelEdit(object sender, RenameNodeEventArgs renameNodeEventArgs)
        {
            renameNodeEventArgs.CancelEdit = true;
        }
    }

    public class GitCommitTreeBuilder
    {
        public void BuildTree(GitCommitTree gitCommitTree, GitCommitTreeNode rootNode, IEnumerable<GitCommittedFile> files)
        {
            // Each file's path nodes are merged one file at a time, so later files reuse folder
            // nodes that earlier files added.
            files.ForEach(file => AddToTree(rootNode, GetTreePathNodes(gitCommitTree, file)));
        }

        /// <summary>
        /// Smart way to add individual nodes to the tree
        /// It checks if the node already exists to minimize count
        /// </summary>
        /// <param name="rootNode">starting root node</param>
        /// <param name="nodes">nodes to be added</param>
        private void AddToTree(GitCommitTreeNode rootNode, IEnumerable<GitCommitTreeNode> nodes)
        {
            // Null means the walk is still at the root; after each step it holds the node that the
            // next segment must be placed under.
            GitCommitTreeNode previousNode = null;

            foreach (var node in nodes)
            {
                // Matches by HeaderText among the direct children of the previous node, or of the
                // root for the first segment.
                var matchedNode = (previousNode ?? rootNode).Nodes.FirstOrDefault(prevNode => prevNode.HeaderText == node.HeaderText);

                // With no match, the freshly built node is attached under the current parent and
                // becomes the parent for the next segment.
                if (matchedNode == null)
                {
                    if(previousNode == null)
                    {
                        rootNode.TreeItems.Add(node);
                    }
                    else
                    {
                        previousNode.TreeItems.Add(node);
                    }

                    previousNode = node;
                    continue;
                }

                // On a match, the existing node is reused and the built one is discarded. For
                // example, two files in the same folder share one folder node, and only the second
                // file node is added.
                previousNode = matchedNode;
            }
        }

        private IEnumerable<GitCommitTreeNode> GetTreePathNodes(GitCommitTree gitCommitTree, GitCommittedFile file)
        {
            var pathNodes = GetParsedPath(file.FilePath);

            // An empty parsed path yields an empty sequence, so AddToTree adds nothing for that
            // file.
            if(! pathNodes.Any())
            {
                return new List<GitCommitTreeNode>();
            }

            var fileNode = GetFileNode(gitCommitTree, file);
            var folderNodes = GetFolderNodes(gitCommitTree, pathNodes);
            var treeNodes = new List<GitCommitTreeNode>();

            folderNodes.ForEach(folderNode => treeNodes.Add(folderNode));

            // Folder nodes come first in path order and the file node last, which is the order
            // AddToTree walks from the root downward.
            return treeNodes.Append(fileNode);
        }

        private IEnumerable<GitCommitTreeFolderNode> GetFolderNodes(GitCommitTree gitCommitTree, List<string> pathNodes)
        {
            var key = string.Empty;
            // The last segment is the filename and is excluded; GetRange needs at least one
            // segment, which GetTreePathNodes checks beforehand.
            var pathWithoutFilename = pathNodes.GetRange(0, pathNodes.Count - 1);
            var folderNodes = new List<GitCommitTreeFolderNode>();

            foreach (var path in pathWithoutFilename)
            {
                // Keys accumulate per level: for example, the segments "src" and "db" give the
                // keys "src_" and "src_db_".
                key += path + "_";

                folderNodes.Add(new GitCommitTreeFolderNode(gitCommitTree, key, path));
            }

            return folderNodes;
        }

        private GitCommitTreeFileNode GetFileNode(GitCommitTree gitCommitTree, GitCommittedFile file)
        {
            // The full path serves as the key, while the node shows only the text after the last
            // "/".
            var key = file.FilePath;
            var filename = GetFilenameFromPath(file.FilePath);

            return new GitCommitTreeFileNode(gitCommitTree, key, filename, file.Status);
        }

        private List<string> GetParsedPath(string path)
        {
            return new ParsedPath(path).PathNodes;
        }

        private string GetFilenameFromPath(string path)
        {
            // A path without "/" returns the whole path.
            return path.Split("/").Last();
        }

        public static BaseControls.ImageList.ImageListWPF SetImages(IEnumerable<string> imageList)
        {
            var list = new BaseControls.ImageList.ImageListWPF(new System.Windows.Size(16, 16));

            foreach (var image in imageList)
            {
                // Every key is added, including those for which IconManager returns null.
                list.Images.Add(image, IconManager.GetImage(image));
            }

            return list;
        }
    }

    public abstract class GitCommitTreeNode : TreeViewNodeViewModel
    {
        protected GitCommitTreeNode(GitCommitTree gitCommitTree, string commitTreeNodeText) : base(commitTreeNodeText, gitCommitTree) { }

        /// <summary>
        /// Builds a new list on each access, so adding to it leaves the tree unchanged; children
        /// must be added through TreeItems.
        /// </summary>
        public IList<GitCommitTreeNode> Nodes => TreeItems.OfType<GitCommitTreeNode>().ToList();
    }

    public class GitCommitTreeRootNode : GitCommitTreeNode
    {
        /// <summary>
        /// Static so that GitCommitTree.SetImages can register this key before any root exists.
        /// </summary>
        public static readonly string RootIcon = Localizable.Images.Check16;

        public GitCommitTreeRootNode(GitCommitTree gitCommitTree) : base(gitCommitTree, Localizable.Strings.CommittedFiles)
        {
            ImageKey = RootIcon;
            // AddToTree compares HeaderText only among children, so the root's own fixed value is
            // never matched.
            HeaderText = "RootNode";
        }
    }
}
