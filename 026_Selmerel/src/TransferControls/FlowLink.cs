/*
 * FlowLink gives control-flow links a 3-unit pen, and ConditionalLink adds a dash that SetColor
 * keeps when recoloring.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Selmerel.TransferControls
{
    public abstract class FlowLink : ControlFlowLinkBase
    {
        public FlowLink()
        {
            PenWidth = 3.0f;
        }
    }

    public class ConditionalLink : FlowLink
    {
        public ConditionalLink() : base()
        {
            this.Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
        }
    }
}
