using System;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Implements a GoRoundedRectangle that exposes a DoubledClicked
    /// event for when the node is clicked twice
    /// </summary>
    /// <remarks>
    /// This implementation is for anything that is node-based, and should
    /// be expanded if there's more overloads you wish to make use of.
    /// </remarks>
    public class GoSizingRectangle : GoRoundedRectangle
    {
        public event EventHandler DoubledClicked;
        /// <summary>
        /// A second resize start within this many milliseconds of the first counts as a double
        /// click.
        /// </summary>
        private const int _DoubleClickInterval = 750;
        /// <summary>
        /// Counts resize starts since the timer last ticked; it is reset to zero on each tick and
        /// after a cancelled resize completes.
        /// </summary>
        private short _ClickCount;
        /// <summary>
        /// Set when a double click was detected, so the Finish event of that same gesture restores
        /// the size instead of applying it.
        /// </summary>
        private bool _WaitingToClose;
        private System.Windows.Forms.Timer timer;

        /// <summary>
        /// SizeF.Empty means no override, and the min passed into DoResize is used.
        /// </summary>
        public SizeF MinimumSize { get; set; }
        public SizeF MaxiumSize { get; set; }

        /// <summary>
        /// Overrides default DoResize method to allow for double-clicked resizing
        /// </summary>
        public override void DoResize(GoView view, System.Drawing.RectangleF origRect, System.Drawing.PointF newPoint, int whichHandle, GoInputState evttype, System.Drawing.SizeF min, System.Drawing.SizeF max)
        {
            if (evttype == GoInputState.Start)
            {
                // The post-increment compares the old count, so only the second and later starts
                // within the interval get here.
                if (_ClickCount++ > 0)
                {
                    // Double clicked before timer ticks... let's not resize
                    StopTimer();
                    _WaitingToClose = true;
                    RaiseDoubleClicked(EventArgs.Empty);
                    return;
                }
            }

            if (_WaitingToClose == true
                && evttype == GoInputState.Finish)
            {
                // cancel the resize by keeping the size the same
                base.DoResize(view, origRect, newPoint, whichHandle, GoInputState.Finish, this.Size, max);
                _WaitingToClose = false;
                _ClickCount = 0;
                return;
            }

            // start a timer that says if we get this event again soon then it
            // must have been a double-click rather than a single click
            StartTimer();

            //determines if minimum and maximum size is used or original is set
            var min1 = MinimumSize == SizeF.Empty ? min : MinimumSize;
            var max1 = MaxiumSize == SizeF.Empty ? max : MaxiumSize;

            // do the actual resizing
            base.DoResize(view, origRect, newPoint, whichHandle, evttype, min1, max1);
        }

        protected void RaiseDoubleClicked(EventArgs e)
        {
            DoubledClicked?.Invoke(this, e);
        }

        /// <summary>
        /// Only creates a timer when none is running, so repeated resize events do not push the
        /// interval back.
        /// </summary>
        private void StartTimer()
        {
            if (timer == null)
            {
                timer = new System.Windows.Forms.Timer();
                timer.Interval = _DoubleClickInterval;
                timer.Tick += new System.EventHandler(timer_Tick);
                timer.Start();
            }
        }

        /// <summary>
        /// The tick fires once: the timer is stopped and dropped, and the next resize start counts
        /// as a first click again.
        /// </summary>
        private void timer_Tick(object sender, System.EventArgs e)
        {
            _ClickCount = 0;
            StopTimer();
        }

        private void StopTimer()
        {
            timer?.Stop();
            timer = null;
        }
    }
}
