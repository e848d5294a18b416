/*
 * Horizontal slider base that turns finger drags into a clamped Value between Minimum and Maximum,
 * and leaves drawing to subclasses through UpdateControls. Touches arrive from the attached
 * TouchEffect. On Android, once a press has made this instance Current, they come from
 * GlobalTouchHandler instead. Press, move and release then run OnTouchBegan, OnTouchMoved and
 * OnTouchEnded. Moves turn a pixel delta into a new value through ValueFromUser, which raises
 * ValueChanging and ValueChanged, while the Value setter only recomputes _scale. OnSizeAllocated
 * must run before drags map correctly, because it sets _maxWidth and _boostDistance.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace JaldaLin;

public abstract class BaseSlider : Grid
{
    /// <summary>
    /// Slider whose drag is being followed by GlobalTouchHandler. It is set on press only on
    /// Android and cleared in OnTouchEnded, and while it is set OnTouchAction ignores its own move
    /// and release events.
    /// </summary>
    public static BaseSlider Current;

    public event Action DoubleTapped;

    public event Action TouchBegan;

    public event Action TouchEnded;

    public event EventHandler<ValueChangingEventArgs> ValueChanging;

    public event EventHandler<double> ValueChanged;

    private bool _tapped;

    private bool _boosted;

    /// <summary>
    /// Presses closer than this to the picker, or farther than _boostDistance, leave _boosted off.
    /// </summary>
    private readonly double _minBoostDistance = 10;
    
    private double _lastX;

    private double _boostDistance;

    protected readonly double _height = SelmerelSizes.StandardHeight;

    protected readonly double _borderWidth = 2;

    protected readonly double _pickerWidth = SelmerelSizes.Small;
    
    /// <summary>
    /// Picker position as a fraction from 0 to 1 of _maxWidth.
    /// </summary>
    protected double _scale;

    /// <summary>
    /// Travel width of the picker: the control width less the picker width and both borders.
    /// </summary>
    protected double _maxWidth;

    /// <summary>
    /// Horizontal centre of the picker in local coordinates, optionally shifted by delta; for
    /// _maxWidth 100, _scale 0.5 and a picker width of 20 this gives 50 + 10 + 2 = 62.
    /// </summary>
    private double PickerX(double delta = 0) => _maxWidth * _scale + _pickerWidth / 2 + _borderWidth + delta;

    protected abstract void UpdateControls();

    protected double ValueRange => Maximum - Minimum;

    public double Minimum { get; set; }

    public double Maximum { get; set; } = 1;

    private double _value;

    public double Value
    {
        get => _value;

        set
        {
            _value = value;

            if (double.IsNaN(_value))
            {
                Debugger.Break();
                // A NaN value falls back to Minimum.
                _value = Minimum;
            }

            // In case byte value comes before rendering
            if (Width > 0)
                UpdateScale();
        }
    }

    /// <summary>
    /// Setter for user-driven changes: a ValueChanging handler can set Cancel to drop the change,
    /// otherwise Value is stored and ValueChanged reports the stored, possibly corrected, value.
    /// </summary>
    public double ValueFromUser
    {
        set
        {
            if (ValueChanging != null)
            {
                var args = new ValueChangingEventArgs();
                ValueChanging.Invoke(this, args);
                if (args.Cancel)
                    return;
            }

            Value = value;
            ValueChanged?.Invoke(this, Value);
        }
    }

    protected BaseSlider()
    {
        IsClippedToBounds = true;
        Padding = _borderWidth;

        HeightRequest = _height;

        BackgroundColor = SelmerelColors.AccentColor;
        var touchEffect = new TouchEffect(false) { LockParentScroll = true };
        touchEffect.TouchAction += TouchActionHandler;
        Effects.Add(touchEffect);
    }

    /// <summary>
    /// Receives page-level touch coordinates and subtracts this view's page position to get a local
    /// x. Pressed is not handled here; it only comes through TouchActionHandler.
    /// </summary>
    public void GlobalTouchHandler(TouchActionType type, double x, double y)
    {
        if (!IsEnabled)
            return;

        switch (type)
        {
            case TouchActionType.Moved:
                Point p = UIUtils.GetLocationOnPage(this);
                var _x = x - p.X;
                OnTouchMoved(_x);
                break;

            case TouchActionType.Cancelled:
            case TouchActionType.Released:
                OnTouchEnded();
                break;
        }
    }

    private void TouchActionHandler(object sender, TouchActionEventArgs args)
    {
        OnTouchAction(args.Type, args.Location.X);
    }

    private async void OnTouchAction(TouchActionType type, double x)
    {
        if (!IsEnabled)
            return;

        switch (type)
        {
            case TouchActionType.Pressed:
                OnTouchBegan(x);
                break;

            case TouchActionType.Cancelled:
            case TouchActionType.Released:
                if (Current == null)
                    OnTouchEnded();
                break;

            case TouchActionType.Moved:
                if (Current == null)
                    OnTouchMoved(x);
                break;
        }
    }

    /// <summary>
    /// Records the press position and turns on boost when the press lands inside the boost band
    /// around the picker. It also detects double taps: _tapped stays true for 500 ms after a press,
    /// and a press arriving in that window raises DoubleTapped, delayed by 100 ms on iOS.
    /// </summary>
    private async Task OnTouchBegan(double x)
    {
        if (SystemInfo.Current.IsAndroid)
            Current = this;

        TouchBegan?.Invoke();

        _lastX = x;

        if (Math.Abs(x - PickerX()) < _boostDistance && Math.Abs(x - PickerX()) > _minBoostDistance)
            _boosted = true;

        if (_tapped)
        {
            _tapped = false;
            if (SystemInfo.Current.IsIOS)
                await Task.Delay(100);
            DoubleTapped?.Invoke();
        }

        _tapped = true;

        await Task.Delay(500);

        _tapped = false;
    }

    private void OnTouchEnded()
    {
        // On Android the local release path only gets here with Current null and returns, leaving
        // the global handler to end the drag.
        if (Current == null && SystemInfo.Current.IsAndroid)
            return;

        Current = null;
        TouchEnded?.Invoke();

        _boosted = false;
    }

    /// <summary>
    /// Turns a finger movement into a new value. The pixel delta is doubled while boosted if it
    /// moves the picker toward the finger, halved if it moves the picker away, and cut so the
    /// picker stops on the finger instead of passing it.
    /// </summary>
    private void OnTouchMoved(double x)
    {
        var deltaX = x - _lastX;
        _lastX = x;

        if (_boosted && Math.Abs(x - PickerX(deltaX)) < Math.Abs(x - PickerX()))
            deltaX += deltaX;

        if (Math.Abs(x - PickerX(deltaX)) > Math.Abs(x - PickerX()))
            deltaX /= 2;

        if (x < PickerX() && x > PickerX(deltaX) || x > PickerX() && x < PickerX(deltaX))
            deltaX = x - PickerX();

        // Maps the shifted picker position back to a value: with _maxWidth 100, _scale 0.5, deltaX
        // 10 and range 0 to 1, (50 + 10) / 100 * 1 + 0 = 0.6, then clamped to Minimum..Maximum.
        double value = (_scale * _maxWidth + deltaX) / _maxWidth * ValueRange + Minimum;
        value = Math.Max(Minimum, value);
        value = Math.Min(Maximum, value);

        ValueFromUser = value;
    }

    private void UpdateScale()
    {
        // For Minimum 0, Maximum 10 and Value 15 this is 1.5, clamped to 1.
        _scale = (Value - Minimum) / ValueRange;
        _scale = Math.Min(1, _scale);
        _scale = Math.Max(0, _scale);
        UpdateControls();
    }

    public virtual void UpdateMainColor(Color color)
    {
        BackgroundColor = color;
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        // Sizes of 1 or less are ignored, so _maxWidth is only taken from a real width.
        if (width <= 1)
            return;

        _maxWidth = Width - _pickerWidth - 2 * _borderWidth;

        // Presses between _minBoostDistance and a third of the travel width away from the picker
        // start a boosted drag.
        _boostDistance = _maxWidth / 3;

        UpdateScale();
    }

    protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName == IsEnabledProperty.PropertyName)
            Opacity = IsEnabled ? 1 : 0.5;
    }
}
