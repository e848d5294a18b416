/*
 * Root node for staged changes. Each status entry becomes a GitChangeTreeStagedFileNode, and
 * repeated calls for several status lists accumulate children, with repeated paths skipped.
 */
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.Localization;
using System.Collections.Generic;

namespace Selmerel.QueryEditor
{
    public class GitChangeTreeRootNodeStaged : GitChangeTreeRootNode
    {
        public GitChangeTreeRootNodeStaged()
            : base("Staged")
        {
            ImageKey = Localizable.Images.GitRootStaged;
        }

        public override void AddNodes(IEnumerable<GitStatusEntry> entries)
        {
            entries.ForEach(entry =>
            {
                AddNode(new GitChangeTreeStagedFileNode(entry));
            });
        }
    }
}
