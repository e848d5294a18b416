/*
 * Holds the view still while scrolling is off: turning Scrollable off saves the current offsets
 * and time, and each Scrolled event then scrolls back to them without animation.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class CustomScrollView : ScrollView
{
    public CustomScrollView()
    {
        Scrollable = true;
        Scrolled += OnScrolled;
    }

    bool _scrollable;
    double _scrollX;
    double _scrollY;
    long _timestamp = 0;

    void OnScrolled(object sender, ScrolledEventArgs e)
    {
        long diff = Environment.TickCount64 - _timestamp;

        // Scrolling is left alone only when Scrollable is on and more than 1000 ms have passed
        // since it was last turned off.
        if (_scrollable && diff > 1000)
            return;

        // Only the vertical offset is compared.
        if (Math.Abs(e.ScrollY - _scrollY) < 0.01)
            return;

        ScrollToAsync(_scrollX, _scrollY, false);
    }

    public bool Scrollable
    {
        get => _scrollable;
        set
        {
            _scrollable = value;
            if (!_scrollable)
            {
                _scrollX = ScrollX;
                _scrollY = ScrollY;
                _timestamp = Environment.TickCount64;
            }
        }
    }
}
