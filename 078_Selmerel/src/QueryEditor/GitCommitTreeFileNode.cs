/*
 * Tree node for one changed file in a Git commit tree, whose icon and tooltip are chosen from the
 * change kind given at construction.
 */
using System.Text;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    public class GitCommitTreeFileNode : GitCommitTreeNode
    {
        public readonly GitChangeKind FileStatus;

        /// <summary>
        /// The base receives the file name, while HeaderText holds the node key.
        /// </summary>
        public GitCommitTreeFileNode(GitCommitTree gitCommitTree, string nodeKey, string fileName, GitChangeKind fileStatus)
            : base(gitCommitTree, fileName)
        {
            HeaderText = nodeKey;
            FileStatus = fileStatus;
            ImageKey = GetFileIcon();
            ToolTip = GetToolTipText();
        }

        private string GetFileIcon()
        {
            switch (FileStatus)
            {
                case GitChangeKind.Added:
                    return Localizable.Images.GitAddedFile;
                case GitChangeKind.Deleted:
                    return Localizable.Images.GitDeletedFile;
                case GitChangeKind.Modified:
                    return Localizable.Images.GitModifiedFile;
                // Renamed files share the modified-file icon.
                case GitChangeKind.Renamed:
                    return Localizable.Images.GitModifiedFile;
                case GitChangeKind.Conflicted:
                    return Localizable.Images.GitConflictedFile;
                default:
                    // Any other change kind gets an empty image key.
                    return string.Empty;
            }
        }

        private string GetToolTipText()
        {
            // Produces the kind's description, a colon, a space and the node's Text; for a Deleted
            // node with Text a.sql, that is the Deleted description followed by ": a.sql".
            var sb = new StringBuilder();
            sb.Append(EnumProcessor.GetDescription(FileStatus));
            sb.Append(":");
            sb.Append(" ");
            sb.Append(Text);
            return sb.ToString();
        }
    }
}
