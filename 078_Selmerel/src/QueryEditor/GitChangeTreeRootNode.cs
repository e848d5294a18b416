/*
 * Base for the top-level groups in the change tree. Subclasses fill it through the protected
 * AddNode, which skips a file node whose text matches an existing file child. RefreshNode then
 * summarises the children: it groups the file nodes by status description on a worker thread. It
 * sets the tooltip to one "description: count" line per status, or to null when there are no file
 * children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.DataModel;

namespace Selmerel.QueryEditor
{
    public abstract class GitChangeTreeRootNode : GitChangeTreeNode
    {
        protected GitChangeTreeRootNode(string text) : base(text)
        {
        }

        public abstract void AddNodes(IEnumerable<GitStatusEntry> entries);

        public IEnumerable<string> GetFilePaths()
        {
            // Only GitChangeTreeFileNode children are returned, so non-file children such as a
            // loading node are skipped; Text holds the file path.
            return Nodes.OfType<GitChangeTreeFileNode>().Select(fileNode => fileNode.Text);
        }

        public IEnumerable<GitChangeTreeFileNode> GetFileNodes()
        {
            return Nodes.Where(i => i is GitChangeTreeFileNode).Cast<GitChangeTreeFileNode>()
                .Select(fileNode => fileNode);
        }

        public async Task RefreshNode()
        {
            // Call this after the children are added, because the counts reflect only the file
            // nodes present when the grouping runs.
            var toolTipText = await GetToolTipText();

            ToolTip = toolTipText;

            if (string.IsNullOrWhiteSpace(toolTipText))
            {
                ToolTip = null;
            }
        }

        private bool HasNode(string text)
        {
            // string.Equals is ordinal and case-sensitive, so two paths that differ only in case
            // are both kept.
            return Nodes.Where(i => i is GitChangeTreeFileNode).Cast<GitChangeTreeFileNode>().Any(node => string.Equals(node.Text, text));
        }

        private async Task<string> GetToolTipText()
        {
            var nodes = GetFileNodes();

            var frequencies = await GetFrequencyByFileStatusAsync(nodes);

            return BuildTooltipText(frequencies);
        }

        private async Task<IEnumerable<KeyValuePair<string, int>>> GetFrequencyByFileStatusAsync(IEnumerable<GitChangeTreeFileNode> nodes)
        {
            return await Task.Run(() => GetFrequencyByFileStatus(nodes));
        }

        private IEnumerable<KeyValuePair<string, int>> GetFrequencyByFileStatus(IEnumerable<GitChangeTreeFileNode> nodes)
        {
            // Example: children with statuses Modified, Added, Modified, Modified give the pairs
            // (Modified, 3) and (Added, 1), in first-seen order.
            return nodes.GroupBy(file => file.FileStatus.GetDescription()).Select(group => new KeyValuePair<string, int>(
                group.Key,
                group.Count()));
        }

        private string BuildTooltipText(IEnumerable<KeyValuePair<string, int>> frequencies)
        {
            StringBuilder builder = new StringBuilder();

            foreach (var frequency in frequencies)
            {
                builder.AppendLine(BuildSingleLineToolTipText(frequency));
            }

            return builder.ToString().Trim();
        }

        private string BuildSingleLineToolTipText(KeyValuePair<string, int> pair)
        {
            StringBuilder text = new StringBuilder();

            text.Append(pair.Key);
            text.Append(":");
            text.Append(" ");
            text.Append(pair.Value);

            return text.ToString();
        }

        protected void AddNode(GitChangeTreeFileNode node)
        {
            // A node with null text skips the duplicate check and is always added.
            if (node.Text != null && HasNode(node.Text))
            {
                return;
            }

            // Goes straight into Items; the duplicate check above compares only against existing
            // file-node children.
            Items.Add(node);
        }
    }
}
