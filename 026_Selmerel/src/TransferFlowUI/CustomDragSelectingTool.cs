/*
 * Extends rubber-band selection. The base tool first selects by its own rules, and then every node
 * that lies wholly inside the dragged rectangle is also selected.
 */
using System;
using System.Linq;
using System.Windows;
using Northwoods.GoXam;
using Northwoods.GoXam.Tool;

namespace Selmerel.TransferFlowUI
{
    class CustomDragSelectingTool : DragSelectingTool
    {

        public override void SelectInRect(Rect r)
        {
            base.SelectInRect(r);
            var diagram = Diagram;
            if (diagram == null) return;

            // A node counts only when both its top-left and bottom-right corners are in r. For r
            // (0,0,100,100), bounds (10,10,50,50) end at (60,60), so that node is selected.
            foreach (var part in diagram.PartManager.Nodes.Where(p => r.Contains(p.Bounds.TopLeft) && r.Contains(p.Bounds.BottomRight)))
            {
                part.IsSelected = true;
            }
        }
    }
}
