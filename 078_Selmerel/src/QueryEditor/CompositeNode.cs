/*
 * Node created with a placeholder child and flagged for refresh, so it can show as expandable
 * before its real children load.
 */
using Selmerel.BaseControls;

namespace Selmerel.QueryEditor;

public class CompositeNode : BaseNode
{
    public CompositeNode(string text, TreeViewBaseWPF treeView) : base(text, treeView)
    {
        Add(new DummyNode(treeView));
        NeedsRefresh = true;
    }
}
