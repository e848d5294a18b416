using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.DataModel;
using Selmerel.Localization;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Group for working-directory changes, loaded at most BatchSize entries at a time so long
    /// lists stay responsive.
    /// </summary>
    public class GitChangeTreeRootNodeUnstaged : GitChangeTreeRootNode
    {
        private const int BatchSize = 500;
        /// <summary>
        /// Lazy Skip chain over the entries not yet shown; AddNodes calls made while entries are
        /// still pending append to it.
        /// </summary>
        private IEnumerable<GitStatusEntry> _remainingEntries;

        public GitChangeTreeRootNodeUnstaged()
            : base("Unstaged")
        {
            ImageKey = Localizable.Images.GitRootUnstaged;
        }

        public override void AddNodes(IEnumerable<GitStatusEntry> entries)
        {
            // Materialised once so the Take and the Skip below walk the same snapshot. Example:
            // 1200 entries show 500 first, and 700 remain.
            var sortedEntries = entries as GitStatusEntry[] ?? entries.ToArray();
            if (Items.Count > 0 && _remainingEntries != null && _remainingEntries.Any())
            {
                // The "Load More..." node is already last; queue these behind the pending entries.
                // After a refresh has cleared Items, entries left from the earlier load are dropped.
                _remainingEntries = _remainingEntries.Concat(sortedEntries);
                return;
            }

            _remainingEntries = sortedEntries.Skip(BatchSize);

            foreach (var entry in sortedEntries.Take(BatchSize))
            {
                AddNode(new GitChangeTreeUnstagedFileNode(entry));
            }

            if (!_remainingEntries.Any())
            {
                return;
            }
            
            // The "Load More..." node must stay last, because LoadMoreNodes removes the last item.
            var node = new GitChangeTreeNodeLoading("Load More...");
            node.MouseDoubleClick += LoadMoreNodes;
            Items.Add(node);
        }

        private void LoadMoreNodes(object sender, System.EventArgs e)
        {
            if (_remainingEntries == null)
            {
                return;
            }

            // Removes the "Load More..." node that was clicked, which is always the last item at
            // this point.
            Items.RemoveAt(Items.Count - 1);

            foreach (var entry in _remainingEntries.Take(BatchSize))
            {
                AddNode(new GitChangeTreeUnstagedFileNode(entry));
            }

            // Each pass adds another Skip; for 1200 entries the second click shows 500 more and
            // the third shows the last 200 with no new load-more node.
            _remainingEntries = _remainingEntries.Skip(BatchSize);

            if (!_remainingEntries.Any())
            {
                return;
            }

            var node = new TreeViewNode("Load More...");
            node.MouseDoubleClick += LoadMoreNodes;
            Items.Add(node);
        }
    }
}
