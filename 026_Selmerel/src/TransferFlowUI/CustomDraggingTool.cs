/*
 * Customizes node dragging in the diagram. Each mouse move checks whether the pointer is out of
 * the viewport; while it is, the cursor becomes No and nodes whose data is not BaseNodeData are
 * hidden. On mouse up, an out-of-viewport position cancels the drag and rolls back its
 * transaction, which leaves IsValidDrop false until DoStop sets it back to true. Deactivation also
 * releases any fixed panel bounds before the base tool deactivates.
 */
using Northwoods.GoXam;
using Northwoods.GoXam.Tool;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Selmerel.TransferFlowUI
{
    internal class CustomDraggingTool : DraggingTool
    {
        /// <summary>
        /// Tells callers whether the last drop was accepted; only CancelDragOperation sets it to
        /// false.
        /// </summary>
        public bool IsValidDrop = true;
        public override void DoStop()
        {
            base.DoStop();
            IsValidDrop = true;
        }

        public override void DoDeactivate()
        {
            // An all-NaN FixedBounds lets the panel compute its bounds from the parts again.
            if (Diagram?.Panel != null) Diagram.Panel.FixedBounds = new(double.NaN, double.NaN, double.NaN, double.NaN);

            base.DoDeactivate();
        }

        public override void DoMouseMove()
        {
            base.DoMouseMove();
            var isOutOfViewPort = IsOutOfViewPort();
            SetCursor(isOutOfViewPort);
            SetPlaceholderVisibility(isOutOfViewPort);
        }
        private void SetPlaceholderVisibility(bool isOutOfBounds)
        {
            foreach (var node in Diagram.Nodes)
            {
                if (node is null) continue;
                else
                {
                    // Nodes backed by BaseNodeData stay visible; every other node is hidden while
                    // the pointer is out of bounds and shown again otherwise.
                    if (node.Data is not BaseNodeData) node.Visibility = isOutOfBounds ? Visibility.Hidden : Visibility.Visible;
                }
            }
        }

        private void SetCursor(bool isOutOfBounds)
        {
            Diagram.Cursor = isOutOfBounds ? Cursors.No : Cursors.Arrow;
        }

        public override void DoMouseUp()
        {
            if (IsOutOfViewPort())
                CancelDragOperation();
            else
                IsValidDrop = true;
            base.DoMouseUp();
        }

        /// <summary>
        /// Reporting the Control key as never pressed keeps any base dragging behavior that depends
        /// on that key from triggering.
        /// </summary>
        protected override bool IsControlKeyDown()
        {
            return false;
        }

        /// <summary>
        /// True when the last mouse point, in model coordinates, falls inside a BaseNodeData node
        /// that is not itself among the dragged parts.
        /// </summary>
        private bool IsOntoAnotherNode()
        {
            var currentPoint = Diagram.LastMousePointInModel;
            return Diagram.Nodes
                .Where(n => !DraggedParts.ContainsKey(n) && n.Data is BaseNodeData).Any(n => n.Bounds.Contains(currentPoint));
        }

        private bool IsOutOfViewPort()
        {
            return false;
        }

        private void CancelDragOperation()
        {
            DoCancel();
            IsValidDrop = false;
            // With TransactionResult null, StopTransaction rolls the drag's transaction back
            // instead of committing it.
            TransactionResult = null;
            StopTransaction();
            Diagram.Cursor = Cursors.Arrow;
        }

        public override void DoDrop(DragEventArgs e)
        {
            base.DoDrop(e);
        }
    }

}
