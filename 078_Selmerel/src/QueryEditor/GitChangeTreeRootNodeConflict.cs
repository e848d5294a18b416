/*
 * Root node for merge conflicts. Each GitConflict is wrapped in a GitChangeTreeConflictFileNode
 * and added through the duplicate-skipping AddNode. The status-entry overload throws
 * NotImplementedException with a localized message.
 */
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.Localization;
using System;
using System.Collections.Generic;

namespace Selmerel.QueryEditor
{
    public class GitChangeTreeRootNodeConflict : GitChangeTreeRootNode, IConflictRootNode
    {
        public GitChangeTreeRootNodeConflict() : base("Conflicted")
        {
            ImageKey = Localizable.Images.GitRootConflicted;
        }
        
        public void AddNodes(IEnumerable<GitConflict> conflicts)
        {
            conflicts.ForEach(conflict =>
            {
                // AddNode drops a conflict whose node text repeats an existing file child.
                AddNode(new GitChangeTreeConflictFileNode(conflict));
            });
        }

        public override void AddNodes(IEnumerable<GitStatusEntry> entries)
        {
            throw new NotImplementedException(Localizable.Messages.GitConflictRootAddNodesStatusEntryNotImpException.Text);
        }
    }
}
