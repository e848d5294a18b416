/*
 * Placeholder child that lets a CompositeNode appear expandable before it is filled.
 */
using Selmerel.BaseControls;

namespace Selmerel.QueryEditor;

public class DummyNode : BaseNode
{
    public DummyNode(TreeViewBaseWPF treeView) : base("<Empty>", treeView)
    {
    }
}
