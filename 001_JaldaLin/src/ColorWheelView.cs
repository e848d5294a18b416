/*
 * Draws the colour wheel with a sector highlight layer and a pointer, and turns touches into
 * colour changes on the owning sheet. A touch inside 80% of the radius sets hue from its angle and
 * saturation from its distance, a press in the outer ring picks a sector colour, and a press
 * beyond the wheel in its lower-left corner cycles the readout. Scrolling is off while a touch on
 * the wheel lasts; on Android a transparent overlay carries moves and release through
 * GlobalTouchHandler. Colours reported back by the sheet move the pointer.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class ColorWheelView : Grid
{
    private const string TAG = "Wheel/ColorWheelView";
    
    /// <summary>
    /// Pointer image size; half of it, 22 by integer division, centres the pointer on its target
    /// point.
    /// </summary>
    private const int POINTER_SIZE = 45;
    
    private readonly ColorWheelSheet _parent;
    private readonly Image _pointer;
    private readonly ColorWheelSectorsView _sectorsView;
    private BoxView _overlay;
    private TrueColor _color;

    /// <summary>
    /// Half the smaller side, so the wheel stays circular in a non-square cell; a 300×200 view
    /// gives 100.
    /// </summary>
    private double ExtendWheelRadius
    {
        get
        {
            double radius = Math.Min(Width, Height) / 2;
            return radius;
        }
    }

    /// <summary>
    /// Inner disc for hue and saturation; everything between this and ExtendWheelRadius is the
    /// sector ring.
    /// </summary>
    private double MainWheelRadius => ExtendWheelRadius * 0.8;

    public ColorWheelView(ColorWheelSheet parent)
    {
        Logger.Info(TAG, "", ".ctor");

        _parent = parent;
        IsClippedToBounds = true;

        Image colorWheelImage = new() { Aspect = Aspect.AspectFit, InputTransparent = true };
        _pointer = new Image()
        {
            InputTransparent = true,
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Start,
            WidthRequest = POINTER_SIZE,
            HeightRequest = POINTER_SIZE
        };

        colorWheelImage.Source = ResourceHelper.GetImageSource("color_wheel.png");
        _pointer.Source = ResourceHelper.GetImageSource("color_picker_pointer.png");

        _sectorsView = new ColorWheelSectorsView();
        
        // Order sets stacking: the sector layer draws over the wheel image and the pointer over
        // both, while the two images ignore input so touches reach the grid's effect.
        this.Children.Add(colorWheelImage);
        this.Children.Add(_sectorsView);
        this.Children.Add(_pointer);

        TouchEffect touchEffect = new TouchEffect(false);
        touchEffect.TouchAction += TouchActionHandler;
        this.Effects.Add(touchEffect);
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        Logger.Info(TAG, "", "OnSizeAllocated");
        base.OnSizeAllocated(width, height);
        // The pointer is moved again because its coordinates depend on the current size.
        UpdatePointerInternal();
    }

    private void EnableScroll()
    {
        Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<", "EnableScroll");
        
        // -1 means no highlighted sector.
        _sectorsView.SelectedAngle = -1;
        _sectorsView.InvalidateSurface();

        if (_overlay != null)
        {
            UIUtils.RemoveFromParent(_overlay);
            _overlay = null;
        }
        
        _parent.SetEditorScrollEnabled(true);
    }

    private void DisableScroll()
    {
        Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>", "DisableScroll");

        // A transparent box added to the editor tab; while it exists, GlobalTouchHandler forwards
        // moves and HandleTouch leaves the release to GlobalTouchHandler.
        _overlay = new BoxView
        {
            BackgroundColor = Colors.Transparent
        };
        
        EditorTab editorTab = UIUtils.GetSuperParent<EditorTab>(this);
        editorTab.SetScrollable(false);
        editorTab.AddView(_overlay);
    }

    public void GlobalTouchHandler(TouchActionType type, double x, double y)
    {
        Logger.Info(TAG, $"_overlay:{_overlay == null}, type:{type}, x:{x}, y:{y}", "GlobalTouchHandler");
        
        // Without an overlay no Android drag is running, so every event is ignored; with one,
        // presses are ignored, moves are forwarded and release or cancel ends the drag.
        if (_overlay == null)
        {
            return;
        }

        // Released or Cancelled
        if (type == TouchActionType.Released || type == TouchActionType.Cancelled)
        {
            EnableScroll();
            return;
        }
        
        // Moved
        if (type != TouchActionType.Moved)
        {
            return;
        }
        
        // Coordinates arrive relative to the page, so the view's page position is subtracted to
        // make them local before the shared handler runs.
        Point offset = UIUtils.GetLocationOnPage(this);
        HandleTouch(TouchActionType.Moved, x - offset.X , y - offset.Y);
    }

    private void TouchActionHandler(object sender, TouchActionEventArgs args)
    {
        Logger.Info(TAG, "", "TouchActionHandler");
        
        TouchActionType type = args.Type;
        double x = args.Location.X;
        double y = args.Location.Y;
        
        HandleTouch(type, x, y);
    }

    private void HandleTouch(TouchActionType type, double x, double y)
    {
        Logger.Info(TAG, $"type:{type}, x:{x}, y:{y}", "HandleTouch");
        
        // Without an overlay the release comes straight from this view's effect, so scrolling is
        // restored here; with an overlay, GlobalTouchHandler does it.
        if (type == TouchActionType.Cancelled || type == TouchActionType.Released)
        {
            if (_overlay == null)
            {
                EnableScroll();
            }
            
            return;
        }
        
        // dx and dy point from the touch to the centre, so a positive dx means left of centre and
        // a positive dy means above it.
        double dx = Width / 2 - x;
        double dy = Height / 2 - y;
        double distance = Math.Sqrt(dx * dx + dy * dy);
        double angle = GetPointAngle(dx, dy);
        
        if (type == TouchActionType.Pressed)
        {
            double sectorAngle = -1;
            
            if (distance >= MainWheelRadius)
            {
                // Converts the counter-clockwise touch angle to the sector layer's angle, which
                // runs clockwise from the right: a touch directly below (180) gives 90, and 300
                // gives -30, wrapped to 330.
                sectorAngle = 270 - angle;
                if (sectorAngle < 0)
                {
                    sectorAngle = 360 + sectorAngle;
                }
            }

            // Presses beyond the outer ring never highlight a sector or turn off scrolling; only
            // those with a sector angle between 90 and 180, the lower-left quadrant, cycle the
            // readout.
            if (distance >= ExtendWheelRadius)
            {
                if (sectorAngle > 90 && sectorAngle < 180)
                {
                    _parent.WheelPressedOutside();
                }
                sectorAngle = -1;
            }
            else if (!SystemInfo.Current.IsAndroid)
            {
                _parent.SetEditorScrollEnabled(false);
            }
            else
            {
                DisableScroll();
            }

            if (sectorAngle >= 0)
            {
                _sectorsView.SelectedAngle = sectorAngle;
                _sectorsView.InvalidateSurface();
            }
            
            // A press in the disc moves the pointer, while a press in the ring applies that
            // sector's colour.
            if (distance < MainWheelRadius)
            {
                UpdateHolderFromMovingPointer(distance, angle);
            }
            else if (distance < ExtendWheelRadius)
            {
                TrueColor color = ColorWheelCalc.GetColorByAngle(angle);
                _parent.UpdateColorFromWheelSector(color);
            }
        }
        else if (type == TouchActionType.Moved)
        {
            // Moves act only inside the disc, so dragging into the ring changes nothing.
            if (distance < MainWheelRadius)
            {
                UpdateHolderFromMovingPointer(distance, angle);
            }
        }
    }

    private void UpdateHolderFromMovingPointer(double distance, double angle)
    {
        Logger.Info(TAG, "", "UpdateHolderFromMovingPointer");
        
        _pointer.IsVisible = true;
        
        // Turns the counter-clockwise touch angle into a clockwise hue: a touch directly right of
        // centre (270) gives hue 90.
        float hue = 360 - (float)angle;
        // Distance as a fraction of the inner radius, clamped to 1, with value fixed at 1; 60
        // units out on a 120 radius gives 0.5.
        float saturation = (float)(Math.Min(distance, MainWheelRadius) / MainWheelRadius);

        float[] hsv = { hue, saturation, 1 };
        _parent.UpdateColorFromMovingPointer(hsv);
    }
    
    public void UpdatePointerFromHolder(TrueColor color)
    {
        Logger.Info(TAG, "", "UpdatePointerFromHolder");
        
        _color = color;
        UpdatePointerInternal();
    }

    private void UpdatePointerInternal()
    {
        Logger.Info(TAG, "", "UpdatePointerInternal");
        
        if (_color == null)
        {
            return;
        }

        // Skips positioning before the view has a real size, while Width and Height are still
        // negative.
        if (Width < 0 || Height < 0)
        {
            return;
        }
        
        // The pointer is hidden for black and shown for any other colour, and its position is
        // still computed.
        _pointer.IsVisible = !_color.IsBlack;
        int halfWidth = POINTER_SIZE / 2;

        float[] hsv = _color.GetHSV();
        
        // Inverse of the touch mapping: hue 90 with saturation 0.5 puts the pointer half the inner
        // radius to the right of centre.
        double x = Width / 2 + Math.Sin(hsv[0] * Math.PI / 180) * MainWheelRadius * hsv[1];
        double y = Height / 2 - Math.Cos(hsv[0] * Math.PI / 180) * MainWheelRadius * hsv[1];
        
        _pointer.TranslationX = x - halfWidth;
        _pointer.TranslationY = y - halfWidth;
    }
    
    private double GetPointAngle(double dx, double dy)
    {
        // Returns degrees counter-clockwise from straight up (above 0, left 90, below 180, right
        // 270); each branch corrects the single-quadrant Atan result for its quadrant.
        double angle = Math.Atan(dy / dx) * 180 / Math.PI;
        
        if (dx >= 0 && dy >=0)
        {
            angle = 90 - angle;
        }
        else if (dx >= 0)
        {
            angle = Math.Abs(angle) + 90;
        }
        else if (dx < 0 && dy < 0)
        {
            angle = 90 - angle + 180;
        }
        else if (dx < 0)
        {
            angle = Math.Abs(angle) + 270;
        }

        return angle;
    }
}
