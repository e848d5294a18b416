/*
 * Acts as the scroll track: it paints nothing itself but supplies a background rectangle in the
 * scroll bar color. A press or an adjustment on it pages the enclosing GoScrollBar toward the
 * pointer.
 */
using Selmerel.WindowsControls;
using Northwoods.Go;
using System;
using System.Drawing;

namespace Selmerel.TransferControls
{
    [Serializable]
    public class ScrollbarBG : FlowButton
    {
        public ScrollbarBG()
            : base()
        {
            this.Selectable = false;
            this.AutoRescales = false;
            this.Size = new System.Drawing.SizeF(14, 14);
            this.AutoRepeating = true;
        }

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

        public override void Paint(Graphics g, GoView view)
        {
        }

        public override void OnActionAdjusted(GoView view, GoInputEventArgs e)
        {
            base.OnActionAdjusted(view, e);
            // Paging is raised again on each adjustment, not only on the first press.
            RaiseScroll(view, e);
        }

        public override void OnAction(GoView view, GoInputEventArgs e)
        {
            base.OnAction(view, e);
            RaiseScroll(view, e);
        }

        /// <summary>
        /// Compares the pointer to the thumb's center: more than half a thumb height above it
        /// (above the thumb's top) pages up, more than half below pages down, and on the thumb
        /// nothing happens. Example: thumb top 50 and height 20 give a center of 60; Y 45 pages up,
        /// Y 75 pages down and Y 65 does nothing.
        /// </summary>
        private void RaiseScroll(GoView view, GoInputEventArgs e)
        {
            if (scrollBar.Thumb.Bounds.Top + scrollBar.Thumb.Bounds.Height / 2 - e.DocPoint.Y > scrollBar.Thumb.Bounds.Height / 2)
            {
                scrollBar.RaisePageUp();
            }
            else if (scrollBar.Thumb.Bounds.Top + scrollBar.Thumb.Bounds.Height / 2 - e.DocPoint.Y < -1 * scrollBar.Thumb.Bounds.Height / 2)
            {
                scrollBar.RaisePageDown();
            }
        }

        protected override GoText CreateLabel()
        {
            return null;
        }

        protected override GoObject CreateBackground()
        {
            // Colors are applied only when the base background is a GoRectangle; otherwise it is
            // returned unchanged.
            var bg = base.CreateBackground() as GoRectangle;

            if (bg != null)
            {
                bg.Brush = new SolidBrush(BaseColorSchemeFactory.current.ScrollBarColor);
                bg.Pen = new Pen(BaseColorSchemeFactory.current.ScrollBarColor);
            }

            return bg;
        }
    }
}
