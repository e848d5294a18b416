/*
 * Customizes dragging in a flow view so that nothing is copied: copy effects are removed before
 * drag-and-drop, and MayBeCopying always returns false. Dragging is refused from tree nodes whose
 * port direction is none of outgoing, incoming or both. For anything other than a tree node, the
 * drag selection holds outline rectangles placed in the view's default layer rather than the
 * objects themselves.
 */
using System;
using System.Windows.Forms;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    [Serializable]
    class FlowDraggingTool : GoToolDragging
    {
        public FlowDraggingTool(GoView view) : base(view)
        {
        }

        /// <summary>
        /// Picks at the first input's document point, so CanStart judges the object under the
        /// initial press.
        /// </summary>
        protected GoObject ClickingObject => View.PickObject(true, false, FirstInput.DocPoint, true);

        public override bool CanStart()
        {
            if (ClickingObject is IGoTreeNode &&
                ((IGoTreeNode) ClickingObject).PortDirection != PortDirection.OutGoing &&
                ((IGoTreeNode) ClickingObject).PortDirection != PortDirection.Both &&
                ((IGoTreeNode) ClickingObject).PortDirection != PortDirection.InComing)
            {
                return false;
            }
            return base.CanStart();
        }

        public override bool MayBeCopying()
        {
            return false;
        }

        public override void DoDragDrop(IGoCollection coll, DragDropEffects allow)
        {
            // remove all the copy flags
            if ((allow & DragDropEffects.Copy) == DragDropEffects.Copy)
            {
                // Keeps only Move, Link and Scroll; for example Copy|Move becomes Move, and Copy
                // alone becomes None.
                DragDropEffects newEffect = (allow & (DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll));
                base.DoDragDrop(coll, newEffect);

            }
            else
            {
                base.DoDragDrop(coll, allow);
            }

            

        }
        public override GoSelection CreateDragSelection()
        {
            // if user tries to drag a tree node, do the default action. Otherwise create a
            // poor-man's copy. This is done so that we can support the drag/drop of links, while
            // keeping the selection.
            if (CurrentObject is IGoTreeNode)
            {
                return base.CreateDragSelection();
            }
            // The first rectangle is invisible and matches the object under the pointer; each
            // selected object then gets a dotted rectangle of its effective or plain bounds.
            GoSelection sel = new GoSelection(null);
            GoDrawing dr = new SelmerelRectangle(GoFigure.Rectangle);
            dr.Bounds = CurrentObject.Bounds;
            dr.Visible = false;
            View.Layers.Default.Add(dr);
            sel.Add(dr); //Add new doc to selection

            // EffectiveSelection is used when present, else the view's selection.
            foreach (GoObject o in (EffectiveSelection != null) ? EffectiveSelection : Selection)
            {
                GoDrawing rect = new SelmerelRectangle(GoFigure.Rectangle);
                if (o.DraggingObject is ISupportsEffectiveBounds)
                {
                    rect.Bounds = ((ISupportsEffectiveBounds)o.DraggingObject).EffectiveBounds;
                }
                else
                {
                    rect.Bounds = o.DraggingObject.Bounds;
                }
                System.Drawing.Pen pen = new System.Drawing.Pen(rect.Pen.Brush);

                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                rect.Pen = pen;
                View.Layers.Default.Add(rect);
                sel.Add(rect);
            }
            return sel;

            
        }
    }
}
