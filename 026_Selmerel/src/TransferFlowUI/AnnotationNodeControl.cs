/*
 * Displays annotation nodes and lets the user edit their comment in place. Rename looks up two
 * named template parts, hides the text block and shows a pre-filled, fully selected edit box.
 * Pressing Enter or losing focus writes the text to ItemData.Comment, swaps the visibility back
 * and removes both handlers.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Northwoods.GoXam;
using Selmerel.Transfer.Server.DiagramWPF;
using Selmerel.WindowsControls;
using System.Windows.Controls;
using Selmerel.IDE.WPF;

namespace Selmerel.TransferFlowUI
{
    public class AnnotationNodeControl : BaseNodeControl
    {
        public AnnotationNodeControl()
        {

        }

        public override void SizeToFit()
        {
            // The node's initial height is taken from the current height of the selection border.
            Data.InitHeight = SelectionBorderControl.Height;
        }
        public override AnnotationNodeControl GetSelectedNodeControl()
        {
            // Returns the first annotation control in the current selection, or null when
            // Selection is null or holds none.
            return Selection?.OfType<AnnotationNodeControl>().FirstOrDefault();
        }

        public override void Rename(IDiagramView view)
        {
            InvokeRename();
        }

        private void InvokeRename()
        {
            // The names "nameTextBlock" and "editTextBox" must match the control template. If
            // either part is missing, the rename does nothing.
            var nodeNameTextBlock = (TextBlock)Template.FindName("nameTextBlock", this);
            var tempEditTextBox = (TextBox)Template.FindName("editTextBox", this);

            if (nodeNameTextBlock == null || tempEditTextBox == null)
                return;

            PrepareTextBoxForEdit(nodeNameTextBlock, tempEditTextBox);
            SubscribeRenamingEvents(tempEditTextBox, nodeNameTextBlock);
        }

        private void PrepareTextBoxForEdit(TextBlock sourceTextBlock, TextBox targetTextBox)
        {
            targetTextBox.Text = sourceTextBlock.Text;
            // The edit box is made DiagramConstants.TextMargin wider than the text block's Width.
            targetTextBox.Width = sourceTextBlock.Width + DiagramConstants.TextMargin;
            AdjustUIVisibility(sourceTextBlock, targetTextBox);
            // The box gets focus before the selection, so typing replaces the old comment at once.
            targetTextBox.Focus();
            targetTextBox.SelectAll();
        }

        private void AdjustUIVisibility(TextBlock nodeNameTextBlock, TextBox tempEditTextBox)
        {
            nodeNameTextBlock.Visibility = Visibility.Collapsed;
            tempEditTextBox.Visibility = Visibility.Visible;
        }

        private void SubscribeRenamingEvents(TextBox editTextBox, TextBlock nodeNameTextBlock)
        {
            // The handlers are local functions that capture both controls, which lets them remove
            // themselves after one commit.
            editTextBox.LostFocus += EHandler;

            editTextBox.KeyDown += KeyDownHandler;

            void KeyDownHandler(object sender, KeyEventArgs args)
            {
                if (args != null && args.Key == Key.Enter)
                {
                    EHandler(sender, args); 
                }
            }

            void EHandler(object sender, RoutedEventArgs args)
            {
                var box = (TextBox)sender;
                // Events that arrive once the box is no longer visible are ignored. This stops a
                // second commit, for example when Enter has already collapsed the box and a
                // lost-focus event follows.
                if (box == null || box.Visibility != Visibility.Visible)
                    return;

                CommitRename(editTextBox, nodeNameTextBlock);

                // Marks the routed event handled, so the Enter key or lost-focus event goes no
                // further once the rename has been committed.
                args.Handled = true;

                // Unsubscribe to avoid multiple subscriptions
                editTextBox.LostFocus -= EHandler;
                editTextBox.KeyDown -= KeyDownHandler;
            }
        }

        private void CommitRename(TextBox editTextBox, TextBlock nodeNameTextBlock)
        {
            // With no ItemData the text is thrown away, but the view still leaves edit mode.
            if (ItemData != null)
            {
                ItemData.Comment = editTextBox.Text;
            }

            editTextBox.Visibility = Visibility.Collapsed;
            nodeNameTextBlock.Visibility = Visibility.Visible;
        }

    }
}
