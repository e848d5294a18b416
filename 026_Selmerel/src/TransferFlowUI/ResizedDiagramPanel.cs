/*
 * Diagram panel that enlarges its fixed bounds during auto-scroll whenever the scroll position
 * leaves the bounds' top-left corner, letting scrolling continue past the current diagram edge.
 */
using System.Windows;
using Northwoods.GoXam;

namespace Selmerel.TransferFlowUI;

internal class ResizedDiagramPanel : DiagramPanel
{
    /// <summary>
    ///     Calculates scroll position based on new size of diagram 
    /// </summary>
    protected override Point ComputeAutoScrollPosition(Point viewPnt)
    {
        var autoScrollPosition = base.ComputeAutoScrollPosition(viewPnt);

        var diagramBounds = DiagramBounds;

        int diagramIncreaseFactor = 5;

        // Each side test reads the bounds as already changed. Example: bounds (0,0) 100×100 and
        // position (-3,10): left grows X to -5 and width to 105, then -3 > -5 adds 5 more width
        // (110), and 10 > 0 makes height 105.
        if (autoScrollPosition != diagramBounds.Location)
        {
            if (autoScrollPosition.X < diagramBounds.Left)
            {
                diagramBounds.Width += diagramIncreaseFactor;
                diagramBounds.X -= diagramIncreaseFactor;
            }

            if (autoScrollPosition.Y < diagramBounds.Top)
            {
                diagramBounds.Height += diagramIncreaseFactor;
                diagramBounds.Y -= diagramIncreaseFactor;
            }

            if (autoScrollPosition.X > diagramBounds.Left)
            {
                diagramBounds.Width += diagramIncreaseFactor;
            }

            if (autoScrollPosition.Y > diagramBounds.Top)
            {
                diagramBounds.Height += diagramIncreaseFactor;
            }

            FixedBounds = diagramBounds;
        }
        
        return autoScrollPosition;
    }
}
