/*
 * Lets the mouse wheel scroll the right tree of a hovered flow node that has a visible top node,
 * instead of scrolling the whole view; all other wheel input goes to the base manager.
 */
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    class SmartScrollingTool : GoToolManager
    {
        public SmartScrollingTool(GoView view) : base(view)
        {

        }

        public override void DoMouseWheel()
        {

            var flowView = View as DiagramViewFlowBase;

            if (flowView != null && flowView.IsHoveringOverFlowNode && flowView.CurrentlyHoveringFlowNode.RightTree.TopVisibleNode != null)
            {
                var evt = View.LastInput;
                // Negative delta scrolls down and positive scrolls up; a zero delta does nothing
                // and skips the base handler.
                if (evt.Delta < 0)
                {
                    flowView.CurrentlyHoveringFlowNode.RightTree.ScrollDown();
                }
                else if (evt.Delta > 0)
                {
                    flowView.CurrentlyHoveringFlowNode.RightTree.ScrollUp();
                }
            }
            else
            {
                base.DoMouseWheel();
            }
            
        }

        public override void DoKeyDown()
        {
           
            base.DoKeyDown();
        }
    }
}
