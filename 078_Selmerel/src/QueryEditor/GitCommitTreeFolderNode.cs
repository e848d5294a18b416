/*
 * Tree node for a folder in a Git commit tree, using the shared folder icon; the base gets the
 * folder name and HeaderText gets the node key.
 */
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    public class GitCommitTreeFolderNode : GitCommitTreeNode
    {
        public static readonly string FolderIcon = Localizable.Images.FolderSmall;

        public GitCommitTreeFolderNode(GitCommitTree gitCommitTree, string nodeKey, string folderName)
            : base(gitCommitTree, folderName)
        {
            ImageKey = FolderIcon;
            HeaderText = nodeKey;
        }
    }
}
