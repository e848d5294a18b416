/*
 * Tree node labelled with an entity name, created checked when included is true.
 */
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class EntityListTreeNode : TreeNode
    {
        public EntityListTreeNode(string name, bool included = false) : base(name)
        {
            if (included)
            {
                Checked = true;
            }
        }
    }
}
