/*
 * An out port that hides its glyph while it has links. After every link change it sets Style to
 * None if LinksCount is above zero, or back to DefaultStyle if not. For example, removing a port's
 * only link brings its diamond back.
 */
using Northwoods.Go;
using System.Drawing;

namespace Selmerel.TransferControls
{
    public class DiagramFlowOutPort : DiagramFlowPort
    {
        public DiagramFlowOutPort(int spot) : base(spot)
        {
           
        }

        public override void OnLinkChanged(IGoLink l, int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            base.OnLinkChanged(l, subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
            RefreshStyle();
        }

        private void RefreshStyle()
        {
            if (this.LinksCount > 0)
            {
                this.Style = GoPortStyle.None;
            }
            else
            {
                this.Style = DefaultStyle;
            }
        }
    }
}
