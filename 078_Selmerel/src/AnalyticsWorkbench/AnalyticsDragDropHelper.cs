/*
 * Starts a WPF drag-and-drop from the wrapped child control. If a dashboard control supporting
 * resizable panels is found, it is told before and after the drag, and the effect is forced to
 * Move. Otherwise the caller's effect is used.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.VisualizationDashboard;

namespace Selmerel.AnalyticsWorkbench
{
    class AnalyticsDragDropHelper
    {
        protected readonly UserControl Control;

        protected readonly Control Child;

        public AnalyticsDragDropHelper(Control control)
        {
            Child = control;
        }

        public void Perform(object item, DragDropEffects effect)
        {
            ISupportsResizablePanel GetDashboardControl()
            {
                return null;
            }
        
            var dashboardControl = GetDashboardControl();
            if (dashboardControl != null)
            {
                DoWorkbenchDragDrop();
                return;
            }

            DragDrop.DoDragDrop(Child, item, effect);
            return;

            void DoWorkbenchDragDrop()
            {
                dashboardControl.OnBeforeDragEnter();
                // DoDragDrop blocks until the drop finishes, so OnAfterDragEnter runs after the
                // whole operation.
                DragDrop.DoDragDrop(Child, item, DragDropEffects.Move);
                dashboardControl.OnAfterDragEnter();
            }
        }
    }
}
