/*
 * Builds the tree node for one changed file from a Git status entry. The constructor copies the
 * entry's file status, picks an icon key from that status and composes a tooltip. The tooltip has
 * a status line, "description: path", built from the node text that the base constructor set from
 * the entry's file path. It adds an "old -> new" line when the entry carries rename details.
 * Subclasses only pass the entry through, and root nodes read FileStatus to count their children
 * by status.
 */
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.Localization;
using System.Text;

namespace Selmerel.QueryEditor
{
    public abstract class GitChangeTreeFileNode : GitChangeTreeNode
    {
        /// <summary>
        /// Kept after construction because GitChangeTreeRootNode groups its file children by this
        /// status's description to build its own tooltip.
        /// </summary>
        public readonly GitFileStatus FileStatus;

        protected GitChangeTreeFileNode(GitStatusEntry entry) : base(entry.FilePath)
        {
            FileStatus = entry.FileStatus;
            // Must run after FileStatus is assigned, since GetFileIcon switches on it.
            ImageKey = GetFileIcon();

            var toolTipText = GetToolTipText(entry);

            ToolTip = toolTipText;

            // An empty or whitespace tooltip is replaced by null rather than kept as text.
            if (string.IsNullOrWhiteSpace(toolTipText))
            {
                ToolTip = null;
            }
        }

        private string GetFileIcon()
        {
            switch (FileStatus)
            {
                case GitFileStatus.Added:
                    return Localizable.Images.GitAddedFile;
                case GitFileStatus.AddedAndModified:
                    return Localizable.Images.GitAddedFile;
                case GitFileStatus.Removed:
                    return Localizable.Images.GitDeletedFile;
                case GitFileStatus.RemovedAndModified:
                    return Localizable.Images.GitDeletedFile;
                case GitFileStatus.Modified:
                    return Localizable.Images.GitModifiedFile;
                case GitFileStatus.RenamedAndModified:
                    return Localizable.Images.GitModifiedFile;
                case GitFileStatus.RenamedInIndex:
                    return Localizable.Images.GitRenamedFile;
                case GitFileStatus.RenamedInWorkDir:
                    return Localizable.Images.GitRenamedFile;
                case GitFileStatus.Conflicted:
                    return Localizable.Images.GitConflictedFile;
                // Any status not listed above gets the missing-icon key, which GitChangeTreeWPF
                // also registers in its image list.
                default:
                    return Localizable.Images.IconMissing16;
            }
        }

        private string GetToolTipText(GitStatusEntry entry)
        {
            var builder = new StringBuilder();

            builder.AppendLine(GetFileStatusToolTipText());

            var renamedText = GetRenamedToolTipText(entry);

            if (!string.IsNullOrEmpty(renamedText))
            {
                builder.AppendLine(renamedText);
            }

            // Trim drops the newline that the final AppendLine leaves, so an entry without rename
            // details yields exactly one line.
            return builder.ToString().Trim();
        }

        private string GetFileStatusToolTipText()
        {
            StringBuilder text = new StringBuilder();

            text.Append(FileStatus.GetDescription());
            text.Append(":");
            text.Append(" ");
            // Text was set from entry.FilePath by the base constructor before this runs, giving
            // for example "<description>: src/a.sql".
            text.Append(Text);

            return text.ToString();
        }

        private string GetRenamedToolTipText(GitStatusEntry entry)
        {
            // Index rename details take precedence; the working-directory details are used only
            // when the index details are null.
            var renameDetails = entry.HeadToIndexRenameDetails ?? entry.IndexToWorkDirRenameDetails;

            if (renameDetails is null || string.IsNullOrEmpty(renameDetails.OldFilePath))
            {
                return string.Empty;
            }

            StringBuilder text = new StringBuilder();

            text.Append(renameDetails.OldFilePath);
            text.Append(" ");
            text.Append("->");
            text.Append(" ");
            text.Append(renameDetails.NewFilePath);

            return text.ToString();
        }
    }
}
