/*
 * Forwards show and hide changes of a node's editing text box to the nearest TreeViewBaseWPF
 * visual ancestor; text boxes outside such a tree are ignored.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPF;

namespace Selmerel.BaseControls
{
    public partial class TreeViewNodeStyles 
    {
        private void EditingTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var txt = sender as TextBox;

            if (txt == null) return;

            var parentTreeView = txt.FindVisualParent<TreeViewBaseWPF>();
            parentTreeView?.NodeTextBoxVisibilityChanged(txt);
        }
    }
}
