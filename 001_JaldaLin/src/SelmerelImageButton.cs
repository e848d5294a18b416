/*
 * Tappable image that raises Clicked and LongPress from a TouchEffect and acts as a selectable
 * radio item. Changes to IsSelected repaint the background from SelectedColor or UnselectedColor,
 * and ImageName loads the picture through ResourceHelper. Disabling it also halves its opacity.
 */
#nullable enable
using System.Diagnostics;

namespace JaldaLin;

public class SelmerelImageButton : Image, IRadioButton
{
    private string? _imageName;

    public event Action? Clicked;
    public event Action? LongPress;

    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    public Color SelectedColor
    {
        get => (Color)GetValue(SelectedColorProperty);
        set => SetValue(SelectedColorProperty, value);
    }

    public Color UnselectedColor
    {
        get => (Color)GetValue(UnselectedColorProperty);
        set => SetValue(UnselectedColorProperty, value);
    }

    /// <summary>
    /// Hides the base property; only access through this type also sets opacity, 1 when enabled and
    /// 0.5 when disabled.
    /// </summary>
    public new bool IsEnabled
    {
        get => base.IsEnabled;
        set
        {
            base.IsEnabled = value;
            Opacity        = value ? 1 : .5f;
        }
    }

    #region PRIVATE METHODS

    /// <summary>
    /// The colour properties have no change callback, so new colours show only at the next
    /// IsSelected change or long press.
    /// </summary>
    private static void OnIsSelectedChanged(BindableObject bindable, object oldValue, object newValue)
    {
        (bindable as SelmerelImageButton)!.UpdateBackgroundColor();
    }

    #endregion

    public static readonly BindableProperty IsSelectedProperty =
        BindableProperty.Create(
                                nameof(IsSelected),
                                typeof(bool),
                                typeof(SelmerelImageButton),
                                false,
                                BindingMode.TwoWay,
                                propertyChanged: OnIsSelectedChanged);

    public static readonly BindableProperty SelectedColorProperty =
        BindableProperty.Create(
                                nameof(SelectedColor),
                                typeof(Color),
                                typeof(SelmerelImageButton),
                                defaultValue: SelmerelColors.AccentColor);

    public static readonly BindableProperty UnselectedColorProperty =
        BindableProperty.Create(
                                nameof(UnselectedColor),
                                typeof(Color),
                                typeof(SelmerelImageButton),
                                defaultValue: SelmerelColors.DarkGrayColor);


    public string ImageName
    {
        set
        {
            // Setting the same name again skips the resource lookup.
            if (value.Equals(_imageName))
                return;

            _imageName = value;

            var imageSource = ResourceHelper.GetImageSource(_imageName);
            if (imageSource is null)
            {
                // A missing image calls Debugger.Break, and Source is still set to the null
                // result.
                Debugger.Break();
            }

            Source = imageSource;
        }
    }

    public SelmerelImageButton() : this(false)
    { }

    /// <summary>
    /// Both shorter constructors pass a null image name, so no image is loaded.
    /// </summary>
    private SelmerelImageButton(bool withLongPress) : this(null, withLongPress)
    { }

    public SelmerelImageButton(string? imageName, bool withLongPress = false, bool targetCell = false)
    {
        if (imageName != null)
        {
            ImageName = imageName;
        }

        // On iOS, a target cell also gets a tap recognizer with no handler attached.
        if (targetCell && SystemInfo.Current.IsIOS)
        {
            var gestureTab = new TapGestureRecognizer();
            GestureRecognizers.Add(gestureTab);
        }
        // withLongPress is passed on to the touch effect.
        var touch     = new TouchEffect(withLongPress);
        touch.Clicked    += TouchEffectClickedHandler;
        touch.LongPress  += TouchEffectLongPressHandler;
        touch.TouchAction+= TouchEffectTouchActionHandler;

        Effects.Add(touch);
    }

    private void TouchEffectTouchActionHandler(object? sender, TouchActionEventArgs args)
    {
        if (args.Type == TouchActionType.Pressed)
        {
            OnTouchBegan();
        }
        else if (args.Type == TouchActionType.Released || args.Type == TouchActionType.Cancelled)
        {
            OnTouchEnd();
        }
    }

    private void OnTouchBegan()
    {
    }

    private void OnTouchEnd()
    {
    }

    private void UpdateBackgroundColor()
    {
        BackgroundColor = IsSelected ? SelectedColor : UnselectedColor;
    }

    private void TouchEffectClickedHandler()
    {
        Clicked?.Invoke();
    }

    private void TouchEffectLongPressHandler(Point point)
    {
        LongPress?.Invoke();
        // Reapplies the background after subscribers run, so colours they changed take effect.
        UpdateBackgroundColor();
    }

    /// <summary>
    /// Raises Clicked directly, without any touch input.
    /// </summary>
    public void TestClick()
    {
        Clicked?.Invoke();
    }
}
