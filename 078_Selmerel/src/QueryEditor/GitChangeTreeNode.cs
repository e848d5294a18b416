/*
 * Common abstract base for changes tree nodes; it only passes the display text on.
 */
using Selmerel.BaseControls;

namespace Selmerel.QueryEditor
{
    public abstract class GitChangeTreeNode : TreeViewNode
    {
        protected GitChangeTreeNode(string text) : base(text)
        {
        }
    }
}
