/*
 * Draws and drives the scroll bar's draggable thumb. While it is dragged, each adjustment turns
 * the pointer's vertical position within the track into a fraction and passes it to the enclosing
 * GoScrollBar's RaiseGoTo.
 */
using Selmerel.WindowsControls;
using Northwoods.Go;
using System;
using System.Drawing;

namespace Selmerel.TransferControls
{
    [Serializable]
    public class ScrollThumb : FlowButton
    {
        private float origY;

        public ScrollThumb()
            : base()
        {
            this.Selectable = false;
            this.AutoRescales = false;
            this.Size = new System.Drawing.SizeF(14, 14);
            this.AutoRepeating = false;
        }

        /// <summary>
        /// Walks up the parent chain to the first IGoScrollBar, and gives null if there is none or
        /// that ancestor is not a GoScrollBar.
        /// </summary>
        private GoScrollBar scrollBar
        {
            get
            {
                GoObject go = this;
                while (go != null && !(go is IGoScrollBar))
                    go = go.Parent;
                return go as GoScrollBar;
            }
        }

        protected override GoObject CreateIcon()
        {
            return null;
        }

        /// <summary>
        /// Left empty, so activation adds no behavior of its own.
        /// </summary>
        public override void OnActionActivated(GoView view, GoInputEventArgs e)
        {
        }

        public override void OnActionAdjusted(GoView view, GoInputEventArgs e)
        {
            base.OnActionAdjusted(view, e);

            // Example: a track top of 100 and height of 80 with the pointer at 140 give 40, so pct
            // is 0.5; a pointer at 200 clamps to 80 and gives 1.
            float top = e.DocPoint.Y - scrollBar.ScrollbarBackground.Bounds.Top;

            if (top > scrollBar.ScrollbarBackground.Height)
            {
                top = (float)scrollBar.ScrollbarBackground.Height;
            }
            if (top < 0)
            {
                top = 0;
            }

            double pct = top / scrollBar.ScrollbarBackground.Height;
            scrollBar.RaiseGoTo(pct);
        }

        public override void OnAction(GoView view, GoInputEventArgs e)
        {
            base.OnAction(view, e);
            this.origY = e.DocPoint.Y;
        }

        protected override GoText CreateLabel()
        {
            return null;
        }

        /// <summary>
        /// Paints a 6-wide bar from 4 to 10 across the thumb's width, at full height and with no
        /// background.
        /// </summary>
        public override void Paint(Graphics g, GoView view)
        {
            var points = new PointF[4];
            points[0] = new PointF(this.Bounds.X + 4, this.Bounds.Y);
            points[1] = new PointF(this.Bounds.X + 4, this.Bounds.Y + this.Bounds.Height);
            points[2] = new PointF(this.Bounds.X + 10, this.Bounds.Y + this.Bounds.Height);
            points[3] = new PointF(this.Bounds.X + 10, this.Bounds.Y);

            g.FillPolygon(new SolidBrush(BaseColorSchemeFactory.current.ScrollBarSelectedColor), points);
        }
    }
}
