/*
 * Base port for flow diagrams with a white fill and a border colour chosen by
 * FlowColors.USE_NEW_COLORS. The colours are set in the constructor and set again whenever
 * OnLinkChanged receives subhint 1710.
 */
using Northwoods.Go;
using System.Drawing;
using Selmerel.UserInterface;

namespace Selmerel.TransferControls
{
    class FlowPortBase : SelmerelPort
    {
        public FlowPortBase()
        {
            ResetColors();
        }

        /// <summary>
        /// Virtual and called from the constructor, so an override runs before the derived class's
        /// constructor body has run.
        /// </summary>
        protected virtual void ResetColors()
        {
            BrushColor = Color.White;
            if (FlowColors.USE_NEW_COLORS)
            {
                PenColor = FlowColors.Instance.DefaultPortBorderColor.ColorToColor();
            }
            else
            { 
                PenColor = Color.Black;
            }
        }

        public override void OnLinkChanged(IGoLink l, int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            base.OnLinkChanged(l, subhint, oldI, oldVal, oldRect, newI, newVal, newRect);

            if (subhint == 1710)
            {
                ResetColors();
            }
        }
    }
}
