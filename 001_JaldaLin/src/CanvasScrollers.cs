/*
 * Draws horizontal and vertical scroll indicators over a grid as rounded boxes, each one a track
 * plus a bar. Update shows a pair only when the visible fraction of the canvas is strictly between
 * 0 and 1. It sizes the bar to that fraction of the track and offsets it from the canvas
 * translation.
 */
using Microsoft.Maui;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class CanvasScrollers
{
    private class ScrollBoxView : BoxView
    {
        public ScrollBoxView()
        {
            CornerRadius = new CornerRadius(4);
        }
    }

    /// <summary>
    /// This is the thickness of each bar, and the tracks are inset by twice this value at each end.
    /// </summary>
    private const float SCROLL_SIZE = 8;

    private readonly BoxView _hBar;
    private readonly BoxView _hBackground;
    private readonly BoxView _vBar;
    private readonly BoxView _vBackground;

    public CanvasScrollers(Grid parent)
    {
        float m = SCROLL_SIZE;
        float mm = SCROLL_SIZE * 2;

        _hBar = new ScrollBoxView
        {
            Margin = new Thickness(0, m),
            HeightRequest = m,
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Start,
        };
        _hBackground = new ScrollBoxView
        {
            Margin = new Thickness(mm, m),
            HeightRequest = m,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.End,
        };
        // Each track is added before its bar, so the bar follows it in the child order.
        parent.Children_Add(_hBackground, 0, 0);
        parent.Children_Add(_hBar, 0, 0);

        _vBar = new ScrollBoxView
        {
            Margin = new Thickness(m, 0),
            WidthRequest = m,
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Start,
        };
        _vBackground = new ScrollBoxView
        {
            Margin = new Thickness(m, mm),
            WidthRequest = m,
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Fill,
        };
        parent.Children_Add(_vBackground, 0, 0);
        parent.Children_Add(_vBar, 0, 0);

        ScrollColor = Colors.Gray;
    }

    public Color ScrollColor
    {
        set
        {
            float ratio = 0.5f;
            // Tracks use the bar color with each channel halved, so gray bars get tracks at half
            // the intensity.
            Color darker = new Color(value.Red * ratio, value.Green * ratio, value.Blue * ratio);

            _hBar.Color = value;
            _hBackground.Color = darker;
            _vBar.Color = value;
            _vBackground.Color = darker;
        }
    }

    public void Update(double width, double height, float rx, float ry, PointF t)
    {
        bool xBar = rx < 1f && rx > 0f;
        bool yBar = ry < 1f && ry > 0f;
        _hBar.Opacity = _hBackground.Opacity = xBar ? 1 : 0;
        _vBar.Opacity = _vBackground.Opacity = yBar ? 1 : 0;

        float m = SCROLL_SIZE;
        float density = CanvasView.Density;
        // The ratio maps the pixel offset into the shortened track; with m = 8 and width 400,
        // hRatio is 432/400 = 1.08.
        double hRatio = (width + (4 * m)) / width;
        double vRatio = (height + (4 * m)) / height;

        if (xBar)
        {
            _hBar.WidthRequest = (width - (4 * m)) * rx;
            // Example: width 400, rx 0.5, t.X -200 and density 2 give a bar 184 wide at 100/2/1.08
            // + 16 ≈ 62.3. The +2m aligns the bar with the start of the inset track.
            // SetTranslation keeps translation at or below zero, so the bar sits at or to the
            // right of that start.
            _hBar.TranslationX = -(t.X * rx) / density / hRatio + (m * 2);
        }
        if (yBar)
        {
            _vBar.HeightRequest = (height - (4 * m)) * ry;
            _vBar.TranslationY = -(t.Y * ry) / density / vRatio + (m * 2);
        }
    }
}
