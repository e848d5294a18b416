/*
 * Plain node control. Its GetSelectedNodeControl returns the first NodeControl in Selection, or
 * null when no NodeControl is selected.
 */
using System.Windows.Controls.Primitives;
using Selmerel.UserInterface.WPF;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using TreeView = System.Windows.Controls.TreeView;
using TreeViewItem = System.Windows.Controls.TreeViewItem;

namespace Selmerel.TransferFlowUI
{
    public class NodeControl : BaseNodeControl
    {
        public NodeControl()
        {

        }

        /// <summary>
        /// The override narrows the return type to NodeControl.
        /// </summary>
        public override NodeControl GetSelectedNodeControl()
        {
            return Selection.OfType<NodeControl>().FirstOrDefault();
        }
    }
}
