/*
 * Builds a vertical scroll bar as a group of four children: a background track, an up button, a
 * down button and a thumb. Each child is registered under a child name so the accessor properties
 * can find it again. Layout reads a GoTree's List and places the buttons on its right edge, then
 * sizes the track and thumb from the offset, total count and visible count it stores. The child
 * controls call the Raise methods, which turn clicks and drags into ScrollUp, ScrollDown, PageUp,
 * PageDown and GoTo events for whoever subscribes.
 */
using Northwoods.Go;
using System;
using System.Drawing;

namespace Selmerel.TransferControls
{
    [Serializable]
    public class GoScrollBar : GoGroup, IGoScrollBar
    {
        /// <summary>
        /// Total item count last passed to Layout; with Offset and VisibleCount it sets the thumb's
        /// position and length.
        /// </summary>
        public int Max;

        public int Offset;
        public int VisibleCount;
        private GoObject _Parent;

        public float origY;

        public GoScrollBar(GoObject parent)
        {
            this.AutoRescales = false;
            this.Selectable = false;
            var b = new ScrollbarBG();
            b.Selectable = false;
            b.AutoRescales = false;
            this.Add(b);
            AddChildName("barBG", b);

            var u = new ScrollingButton2();
            u.IsUp = true;
            this.Add(u);
            AddChildName("up", u);

            // The track takes the up button's width so both line up in the same column.
            b.Width = u.Width;

            var d = new ScrollingButton2();
            d.IsUp = false;
            this.Add(d);
            AddChildName("down", d);

            var t = new ScrollThumb();
            this.Add(t);
            AddChildName("scrollthumb", t);
            _Parent = parent;
        }

        /// <summary>
        /// Printing follows visibility: the getter returns Visible, so a hidden scroll bar is not
        /// printed whatever value the setter stored in the base.
        /// </summary>
        public override bool Printable
        {
            get
            {
                return this.Visible;
            }
            set
            {
                base.Printable = value;
            }
        }

        public ScrollingButton2 UpButton
        {
            get { return FindChild("up") as ScrollingButton2; }
        }

        public ScrollingButton2 DownButton
        {
            get { return FindChild("down") as ScrollingButton2; }
        }

        public ScrollbarBG ScrollbarBackground
        {
            get { return FindChild("barBG") as ScrollbarBG; }
        }

        public ScrollThumb Thumb
        {
            get { return FindChild("scrollthumb") as ScrollThumb; }
        }

        /// <summary>
        /// Forwards to Layout, with location becoming the offset and deepCount the total count.
        /// </summary>
        public void ShowScrollbar(GoObject parent, int location, int deepCount, int visibleCount)
        {
            Layout(parent, location, deepCount, visibleCount);
        }

        public event EventHandler ScrollUp;
        public event EventHandler ScrollDown;
        public event EventHandler PageUp;
        public event EventHandler PageDown;
        public event EventHandler<GoScrollEventArgs> GoTo;

        public override bool OnMouseOver(GoInputEventArgs evt, GoView view)
        {
            origY = evt.MouseEventArgs.Y;
            return base.OnMouseOver(evt, view);
        }

        /// <summary>
        /// The three values are stored before the null-List check, so they are kept even when no
        /// positioning happens; obj must be a GoTree or the cast throws.
        /// </summary>
        public void Layout(GoObject obj, int offset, int max, int visibleCount)
        {
            Offset = offset;
            Max = max;
            VisibleCount = visibleCount;

            var l = ((GoTree)obj).List;
            var up = UpButton;
            var d = DownButton;
            if (l == null)
                return;

            if (up != null)
            {
                PointF pt = l.GetSpotLocation(GoObject.TopRight);
                if (FlowColors.USE_NEW_COLORS) pt.X -= 14; //base size of lists is independant of the UI font, so we need to scale it manually.
                else pt.X -= 7;
                pt.Y += 1;
                up.SetSpotLocation(GoObject.TopRight, pt);
            }

            if (d != null)
            {
                d.Height = d.Width;
                var pt = l.GetSpotLocation(GoObject.BottomRight);
                if (FlowColors.USE_NEW_COLORS) pt.X -= 14; //base size of lists is independant of the UI font, so we need to scale it manually.
                else pt.X -= 7;
                // The down button sits one unit above the list's bottom, mirroring the one unit
                // below the top given to the up button.
                pt.Y -= 1;
                d.SetSpotLocation(GoObject.BottomRight, pt);
            }

            var bar = ScrollbarBackground;
            var thumb = Thumb;

            if ((up != null) && (d != null) && (bar != null) && (thumb != null))
            {
                // Usable height is the list height less 4.
                float areaH = l.Height - 4;

                // If Up, down, back are too small to show
                if (up.Height + d.Height >= areaH)
                {
                    // Each button gets half the area, and the down button's top moves so its
                    // bottom edge stays where it was just placed. Example: areaH 20 and a down
                    // height of 14 move its top down by 4 and make it 10 high.
                    up.Height = areaH / 2;
                    d.Top = d.Top + d.Height - (areaH / 2);
                    d.Height = areaH / 2;

                    thumb.Visible = false;
                    bar.Visible = false;
                }
                else
                {
                    up.Height = up.Width;
                    d.Height = d.Width;

                    thumb.Visible = true;
                    bar.Visible = true;

                    // Create position for Back
                    bar.SetSpotLocation(GoObject.TopLeft, up, GoObject.BottomLeft, 0, 1);
                    // The track fills the gap between the buttons less 2, and is never less than 1
                    // high.
                    bar.Height = System.Math.Max(1, d.Top - up.Bottom - 2);

                    // Create position for Thumb
                    float totalScrollingHeight = bar.Height;
                    // Track pixels per item, with Max keeping the divisor at least 1 when max is
                    // 0. Example: a track 100 high and max 50 give 2, so offset 10 puts the thumb
                    // 20 below the up button and visibleCount 20 makes it 40 high.
                    float ratioBarAndTotals = totalScrollingHeight / System.Math.Max(1, max);
                    // Clamping to 1 makes offset 0 put the thumb at the track top, which starts 1
                    // below the up button.
                    float thumbY = System.Math.Max(1, offset * ratioBarAndTotals);
                    float thumbH = visibleCount * ratioBarAndTotals;

                    thumb.SetSpotLocation(GoObject.TopLeft, up, GoObject.BottomLeft, 0, thumbY);
                    thumb.Height = System.Math.Max(1, thumbH);
                }
            }

            // Hidden when the list is hidden or when every item fits, that is when max equals
            // visibleCount.
            Visible = l.Visible && (max != visibleCount);
        }

        public void RaiseScrollUp()
        {
            // Each Raise method fires its event with null args, and only when a handler is
            // attached.
            if (ScrollUp != null)
                ScrollUp(this, null);
        }

        public void RaiseScrollDown()
        {
            if (ScrollDown != null)
                ScrollDown(this, null);
        }

        public void RaisePageUp()
        {
            if (PageUp != null)
                PageUp(this, null);
        }

        public void RaisePageDown()
        {
            if (PageDown != null)
                PageDown(this, null);
        }

        /// <summary>
        /// pct is the fraction of the track height from 0 to 1, as computed by ScrollThumb while
        /// dragging.
        /// </summary>
        public void RaiseGoTo(double pct)
        {
            if (GoTo != null)
                GoTo(this, new GoScrollEventArgs { percent = pct });
        }
    }
}
