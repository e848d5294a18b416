/*
 * Contract for a scroll bar shown on a parent object using a location and two counts; it reports
 * line, page and go-to scrolling through events.
 */
using Northwoods.Go;
using System;

namespace Selmerel.TransferControls
{
    public interface IGoScrollBar
    {
        void ShowScrollbar(GoObject parent, int location, int deepCount, int visibleCount);

        event EventHandler ScrollUp;
        event EventHandler ScrollDown;
        event EventHandler PageUp;
        event EventHandler PageDown;

        event EventHandler<GoScrollEventArgs> GoTo;
    }
}
