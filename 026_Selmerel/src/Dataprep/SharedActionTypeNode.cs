/*
 * Tree node for a shared action type, using its text as both key and tooltip and taking the given
 * image key.
 */
using Selmerel.BaseControls;

namespace Selmerel.Dataprep
{
    public class SharedActionTypeNode : TreeViewNodeViewModel
    {
        public SharedActionTypeNode(string text, string image, TreeViewBaseWPF treeView)
            : base(text, treeView)
        {
            Key = text;
            ToolTip = text;
            ImageKey = image;
        }
    }
}
