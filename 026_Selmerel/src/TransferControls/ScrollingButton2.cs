/*
 * Provides the up and down arrow buttons of GoScrollBar. IsUp picks both the arrow that is drawn
 * and which scroll event is raised on the enclosing scroll bar. The event is raised once on the
 * first press and again on automatic adjustments while the pointer stays over the button.
 */
using Selmerel.WindowsControls;
using Northwoods.Go;
using System;
using System.Drawing;

namespace Selmerel.TransferControls
{
    [Serializable]
    public class ScrollingButton2 : FlowButton
    {
        /// <summary>
        /// Defaults to an up button until IsUp is set.
        /// </summary>
        private bool myIsUp = true;

        public ScrollingButton2()
            : base()
        {
            this.Selectable = false;
            this.AutoRescales = false;
            this.Size = new SizeF(14, 14);
            this.AutoRepeating = true;
        }

        public bool IsUp
        {
            get { return myIsUp; }
            set { myIsUp = value; }
        }

        /// <summary>
        /// Same parent walk as the other scroll bar parts, giving null when no GoScrollBar encloses
        /// the button.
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

        protected override GoText CreateLabel()
        {
            return null;
        }

        public override bool OnHover(GoInputEventArgs evt, GoView view)
        {
            return base.OnHover(evt, view);
        }

        public override void Paint(Graphics g, GoView view)
        {
            DrawArrow(g, view, this.Bounds, IsUp);
        }

        /// <summary>
        /// A triangle inset by a quarter of the size on each side, with its base pulled in by an
        /// extra half margin. Example: a 14 by 14 button at the origin gives margins of 3.5; the up
        /// arrow's tip is at (7, 3.5) and its base runs from X 3.5 to 10.5 at Y 8.75.
        /// </summary>
        private void DrawArrow(Graphics g, GoView view, RectangleF r, bool up)
        {
            // Create an array with three points.
            PointF[] pts = new PointF[3];
            float hmargin = r.Width / 4;
            float vmargin = r.Height / 4;
            if (up == true)
            {
                pts[0] = new PointF(r.X + r.Width / 2, r.Y + vmargin);
                pts[1] = new PointF(r.X + r.Width - hmargin, r.Bottom - 1.5f * vmargin);
                pts[2] = new PointF(r.X + hmargin, r.Bottom - 1.5f * vmargin);
            }
            else
            {
                pts[0] = new PointF(r.X + r.Width / 2, r.Bottom - vmargin);
                pts[1] = new PointF(r.X + r.Width - hmargin, r.Y + 1.5f * vmargin);
                pts[2] = new PointF(r.X + hmargin, r.Y + 1.5f * vmargin);
            }
            g.FillPolygon(new SolidBrush(BaseColorSchemeFactory.current.ScrollBarSelectedColor), pts);
        }

        public override void OnAction(GoView view, GoInputEventArgs e)
        {
            // The scroll event is raised before the base handling runs.
            if (IsUp)
                scrollBar.RaiseScrollUp();
            else
                scrollBar.RaiseScrollDown();
            base.OnAction(view, e);
        }

        public override void OnActionAdjusted(GoView view, GoInputEventArgs e)
        {
            if (scrollBar != null)
            {
                bool IsInside = this.ContainsPoint(e.DocPoint);
                var mode = view.Tool as GoToolAction;

                // Only automatic adjustments count, and only with the pointer inside, so moving
                // off the button stops scrolling until the pointer returns.
                if ((mode != null) && mode.AdjustedAutomatically & IsInside)
                {
                    if (IsUp)
                        scrollBar.RaiseScrollUp();
                    else
                        scrollBar.RaiseScrollDown();
                }
            }
            base.OnActionAdjusted(view, e);
        }
    }
}
