/*
 * Draws a layer as a horizontal bar whose offset and width inside a clipping frame follow the
 * layer's Start and Length bytes (0–255), and lets the user drag either end to edit them. A Skia
 * canvas is repainted through SkiaLayerBarHelper whenever effect, colors or brightness change. The
 * touch effect picks the edge nearest the finger on a press; later moves shift or resize the
 * canvas, and the resulting whole percent is written back to the layer and reported to the layer
 * element. Size allocation goes to a SizeAllocatedMixin, and the ISizeAllocatedMixinClient
 * callback recomputes position and width from the layer.
 */
using System;
using System.Threading;
using Microsoft.Maui.Controls.Shapes;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;

namespace JaldaLin;

public class LayerBarView : BaseLayerBarView, ISizeAllocatedMixinClient
{
    /// <summary>
    /// Which edge the current gesture edits; chosen on each press and kept until the next one.
    /// </summary>
    private LayerTouchType _touchType;

    private Frame _container;
    private SKCanvasView _skiaView;

    /// <summary>
    /// Last start and length as whole percents; OnStartChanged and OnLengthChanged compare against
    /// these so an unchanged percentage neither rewrites the layer nor raises a change.
    /// </summary>
    private int _startPercent;
    private int _lengthPercent;

    /// <summary>
    /// Absolute horizontal travel summed since the last press; editing starts only once it reaches
    /// minMoveDeltaX (20), so taps and small jitters leave the layer alone.
    /// </summary>
    private double _moveDeltaX;
    private double _borderWidth = 2;
    private double _fullWidth => _container.Width;
    /// <summary>
    /// Smallest width the bar can be dragged to: 1% of the container, e.g. 3 units in a 300-wide
    /// container.
    /// </summary>
    private double _minViewLenghtWidth => _fullWidth / 100;
    private double minMoveDeltaX = 20;
    private readonly SizeAllocatedMixin _sizer;

    private ILayer Layer => _layerElement?.Layer;

    public LayerBarView(LayerElement layerElement = null) : base(layerElement)
    {
        _sizer = new SizeAllocatedMixin(this, 20);

        BackgroundColor = SelmerelColors.AccentColor;
        HeightRequest = SelmerelSizes.StandardHeight;

        // Padding equal to the border width lets the accent background show as a border around the
        // container.
        Padding = _borderWidth;

        // Input passes through to the touch effect on this view; Start alignment means
        // TranslationX and WidthRequest place the bar from the left edge.
        _skiaView = new SKCanvasView
        {
            BackgroundColor = Colors.Gray,
            InputTransparent = true,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Start
        };
        
        _skiaView.PaintSurface += PaintSurfaceHandler;

        _container = new Frame
        {
            HasShadow = false,
            Padding = 0,
            CornerRadius = 0,
            IsClippedToBounds = true,
            BackgroundColor = Colors.Black.MultiplyAlpha(0.6f),
            InputTransparent = true,
            Content = _skiaView
        };

        var touchEffect = new TouchEffect
        {
            LockParentScroll = true,
            TapDistance = 10,
        };

        touchEffect.TouchAction += TouchActionHandler;
        
        // The source is captured by the click lambda, so every call to Throttling.Run receives
        // this same variable by ref.
        CancellationTokenSource cts = new CancellationTokenSource();
        touchEffect.Clicked += () => Throttling.Run(300, ref cts, TouchEffectClickedHandler);        
        
        Effects.Add(touchEffect);
        
        Content = _container;
    }
    
    private void TouchEffectClickedHandler()
    {
        if (!IsTouchEnabled)
            return;
        
        Clicked?.Invoke();
    }

    protected override void UpdateStart()
    {
        // Example: Start 128 gives 0.502; in a 300-wide container the bar starts at 150.6 and
        // _startPercent is 50. Start 255 would give 300, clamped to 298 so the bar stays inside
        // the border.
        float startPercent = Layer.Start / 255f;

        double start = _fullWidth * startPercent;
        start = Math.Min(start, _fullWidth - _borderWidth);

        _startPercent = (int)(startPercent * 100);
        _skiaView.TranslationX = start;
    }

    protected override void UpdateLength()
    {
        // Example: Length 64 gives 0.251, a width of 75.3 in a 300-wide container and
        // _lengthPercent 25.
        float lengthPercent = Layer.Length / 255f;

        _skiaView.WidthRequest = _fullWidth * lengthPercent;
        _lengthPercent = (int)(lengthPercent * 100);
    }

    protected override void UpdateLayerEffect()
    {
        base.UpdateLayerEffect();
        _skiaView.InvalidateSurface();
    }

    protected override void UpdateColorsFromLayer()
    {
        _skiaView.InvalidateSurface();
    }

    protected override void UpdateBrightness()
    {
        _skiaView.InvalidateSurface();
    }

    protected virtual void PaintSurfaceHandler(object sender, SKPaintSurfaceEventArgs e)
    {
        // Clearing first means a missing layer leaves an empty surface instead of the previous
        // drawing.
        e.Surface.Canvas.Clear();
        var layer = Layer;
        if (layer == null)
            return;
        SkiaLayerBarHelper.DrawLayerBar(e.Info.Rect, e.Surface.Canvas, layer, layer.Brightness, layer.Fx, false, false);
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        _sizer.OnSizeAllocated();
    }

    private void TouchActionHandler(object sender, TouchActionEventArgs touchArgs)
    {
        if (!IsTouchEnabled)
            return;
        
        if (touchArgs.Type == TouchActionType.Pressed)
        {
            // Example: bar at 50 with width 100 and a touch at 140 gives a start distance of 90
            // and an end distance of 10, so LengthEdit; equal distances also pick LengthEdit.
            _moveDeltaX = 0;
            _touchType = LayerTouchType.None;
            double startEditDelta = Math.Abs(_skiaView.TranslationX - touchArgs.Location.X);
            double lengthEditDelta = Math.Abs(_skiaView.TranslationX + _skiaView.WidthRequest - touchArgs.Location.X);

            if (startEditDelta < lengthEditDelta)
                _touchType = LayerTouchType.StartEdit;
            else
                _touchType = LayerTouchType.LengthEdit;
        }

        if (touchArgs.Type != TouchActionType.Moved) return;

        _moveDeltaX += Math.Abs(touchArgs.Delta.X);
        if (_moveDeltaX < minMoveDeltaX) return;

        if (_touchType == LayerTouchType.StartEdit)
        {
            // Delta.X is subtracted from the offset, then clamped to [0, full width minus bar
            // width] so the bar never leaves the container.
            double x = _skiaView.TranslationX - touchArgs.Delta.X;
            x = Math.Max(x, 0);
            x = Math.Min(x, _fullWidth - _skiaView.WidthRequest);

            // If the layer element refuses the change, the view is not moved and nothing is
            // reported.
            if (!_layerElement.OnStartLayerChange()) return;

            _skiaView.TranslationX = x;
            // Truncates: an offset of 150.6 in a 300-wide container gives 50.
            int startPercent = (int)(_skiaView.TranslationX / _fullWidth * 100);
            OnStartChanged(startPercent);
        }
        else if (_touchType == LayerTouchType.LengthEdit)
        {
            // Width is clamped between 1% of the container and the space right of the bar's start.
            double x = _skiaView.WidthRequest - touchArgs.Delta.X;
            x = Math.Max(_minViewLenghtWidth, x);
            x = Math.Min(_fullWidth - _skiaView.TranslationX, x);

            if (!_layerElement.OnStartLayerChange()) return;

            _skiaView.WidthRequest = x;
            int lengthPercent = (int)(_skiaView.WidthRequest / _fullWidth * 100);
            OnLengthChanged(lengthPercent);
        }
    }

    public void OnStartChanged(int startPercent)
    {
        // Percent maps back to a byte by truncation: 50% gives 127.5, stored as 127, so Start 128
        // read in and dragged back to 50% becomes 127.
        if (startPercent == _startPercent) return;
        _startPercent = startPercent;

        if (Layer != null)
            Layer.Start = (byte)((startPercent / 100f) * 255f);

        _layerElement.OnLayerChanged(this, LayerParam.Start);
    }

    private void OnLengthChanged(int lengthPercent)
    {
        if (lengthPercent == _lengthPercent) return;
        _lengthPercent = lengthPercent;

        // Same conversion for length: 25% gives 63.75, stored as 63.
        if (Layer != null)
            Layer.Length = (byte)((lengthPercent / 100f) * 255f);

        _layerElement.OnLayerChanged(this, LayerParam.Length);
    }

    void ISizeAllocatedMixinClient.OnSizeAllocatedMixin(double width, double height)
    {
        // UpdateStart and UpdateLength read Layer without null checks, so they run only once a
        // layer is attached.
        if (Layer == null)
            return;
        
        UpdateStart();
        UpdateLength();
    }
    double ISizeAllocatedMixinClient.Height => Height; 
}
