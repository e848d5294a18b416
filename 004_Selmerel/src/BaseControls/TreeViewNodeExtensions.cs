/*
 * Adds a Toggle extension that flips a TreeViewNode between expanded and collapsed.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.BaseControls
{
    public static class TreeViewNodeExtensions
    {
        public static void Toggle(this TreeViewNode node)
        {
            node.IsExpanded = !node.IsExpanded;
        }
    }
}
