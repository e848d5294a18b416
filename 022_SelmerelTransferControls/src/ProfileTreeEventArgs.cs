/*
 * Event data that carries a tree node, which stays null when the parameterless constructor is
 * used.
 */
using System;
using Selmerel.Core;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class ProfileTreeEventArgs : EventArgs
    {
        public TreeNode Node;

        public ProfileTreeEventArgs()
        {
        }

        public ProfileTreeEventArgs(TreeNode node)
        {
            Node = node;
        }
    }
}
