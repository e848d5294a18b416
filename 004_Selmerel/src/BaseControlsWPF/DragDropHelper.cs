/*
 * Detects the start of a mouse drag on elements of type T inside a host element and reports it
 * through ItemDrag. Preview mouse-down records the pointer position relative to the main window
 * and the nearest T under the pointer; preview mouse-move raises ItemDrag once the pointer has
 * moved past the system drag distance on either axis while the left button stays down; mouse-up
 * clears the state. The event fires on every move past that distance, not only the first. Tree
 * nodes in edit mode are never dragged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.UserInterface.WPF;

namespace Selmerel.BaseControlsWPF
{
    public class DragDropHelper<T>
        where T : UIElement
    {
        Point startPoint;
        T DraggedElement;
        bool isDragging;
        bool isItemDraggingCurrently;

        public event EventHandler<DragDropEventArgs<T>> ItemDrag;

        /// <summary>
        /// Preview events are used so the helper sees mouse input before child controls handle it.
        /// </summary>
        public DragDropHelper(UIElement element)
        {
            element.PreviewMouseMove += Element_MouseMove;
            element.PreviewMouseUp += MyControl_MouseUp;
            element.PreviewMouseDown +=MyControl_MouseDown;
        }

        private void MyControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var element = e.OriginalSource as UIElement;

            // Uses the clicked element itself when it is a T, otherwise its nearest visual
            // ancestor of type T.
            var targetElement = (element as T) ?? element?.FindVisualParent<T>();

            // The start point is recorded even when the checks below reject the click, so a later
            // valid drag measures from this point.
            startPoint = Mouse.GetPosition(Application.Current.MainWindow);

            // Negative coordinates mean the pointer is left of or above the main window.
            if (targetElement == null || startPoint.X < 0 || startPoint.Y < 0)
                return;

            //We should not start dragging nodes when they are in edit mode as
            //dragging and dropping the nodes while editing causes unexpected behavior.
            if ((targetElement as TreeViewNode)?.IsEditing == true)
                return;

            if ((targetElement as TreeViewItem)?.DataContext is TreeViewNodeViewModel { IsEditing: true })
                return;

            // Only a left-button press arms a drag; the edit-mode checks run first.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            isDragging = true;
            DraggedElement = targetElement;
        }

        private void MyControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            isDragging = false;
            isItemDraggingCurrently = false;
            DraggedElement = null;
        }

        private void Element_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (isItemDraggingCurrently)
                return;

            //We should not start dragging nodes when they are in edit mode as
            //dragging and dropping the nodes while editing causes unexpected behavior.
            if ((DraggedElement as TreeViewNode)?.IsEditing == true)
            {
                return;
            }

            if ((DraggedElement as TreeViewItem)?.DataContext is TreeViewNodeViewModel { IsEditing: true })
                return;



            // A move with the button up, or with nothing armed, disarms the drag so a stale
            // element is not reported later.
            if (e.LeftButton != MouseButtonState.Pressed || DraggedElement == null)
            {
                isDragging = false;
                DraggedElement = null;
                return;
            }

            Point position = Mouse.GetPosition(Application.Current.MainWindow);
            Vector diff = startPoint - position;

            // Either axis alone is enough: a move of a few pixels sideways but well past the
            // vertical distance still starts a drag.
            if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance
                || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                ItemDrag?.Invoke(this, new DragDropEventArgs<T>(DraggedElement));
            }
        }
    }

    /// <summary>
    /// Carries the T element that was under the pointer when the drag was armed.
    /// </summary>
    public class DragDropEventArgs<T> : System.EventArgs
    {
        public DragDropEventArgs(T element)
        {
            DraggedElement = element;
        }

        public T DraggedElement { get; }
    }
}
