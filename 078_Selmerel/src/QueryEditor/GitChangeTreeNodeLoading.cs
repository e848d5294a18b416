/*
 * Placeholder root node that carries only display text; its AddNodes ignores the entries, so it
 * never gains file children.
 */
using Selmerel.Core.Versioning.Git;
using Selmerel.Localization;
using System.Collections.Generic;

namespace Selmerel.QueryEditor
{
    public class GitChangeTreeNodeLoading : GitChangeTreeRootNode
    {
        public GitChangeTreeNodeLoading(string text) : base(text)
        {
        }

        public override void AddNodes(IEnumerable<GitStatusEntry> entries)
        {
            
        }
    }
}
