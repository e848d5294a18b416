/*
 * Grid cell for one light in a selectable list, showing an image, name, status subtitle, set names
 * and an identify button over two 30-unit rows and five columns. Its data comes from a
 * LightSelectionCellViewModel binding context. Update redraws it when that context arrives and
 * whenever the bound TransactionId changes. Taps, icon long presses and identify long presses are
 * forwarded to the view model, and the touch box background follows the view model's IsSelected
 * through a binding.
 */
namespace JaldaLin;

public class LightSelectionCellView : Grid
{
    /// <summary>
    /// Bound one-way to the view model's TransactionId. The change callback calls Update, so a new
    /// number from the view model is what makes an already bound cell redraw.
    /// </summary>
    public static readonly BindableProperty TransactionIdProperty =
        BindableProperty.Create("TransactionId",
            typeof(int),
            typeof(LightSelectionCellView),
            defaultValue: 0,
            BindingMode.OneWay, null, TransactionIdChanged);

    private LightImageView? _image;
    private Label? _name;
    private Label? _subtitle;
    private Label? _sets;
    private SelmerelImageButton? _identifyButton;
    private BoxView? _touchBox;

    /// <summary>
    /// When true, TouchEffectTouchActionHandler skips its press colouring, and only the IsSelected
    /// binding colours the background.
    /// </summary>
    public bool IsSelectable { get; set; } = true;

    /// <summary>
    /// Null whenever the binding context is some other type, so Light is null too and Update
    /// returns at once.
    /// </summary>
    private LightSelectionCellViewModel? Context => BindingContext as LightSelectionCellViewModel;

    private ILight? Light => Context?.Light;

    public int TransactionId
    {
        get => (int) GetValue(TransactionIdProperty);
        set => SetValue(TransactionIdProperty, value);
    }

    public LightSelectionCellView()
    {
        InitControls();
    }

    private void InitControls()
    {
        BackgroundColor = SelmerelColors.GrayColor;
        ColumnSpacing = 0;
        RowSpacing = 0;

        RowDefinitions.Add(new RowDefinition {Height = 30});
        RowDefinitions.Add(new RowDefinition {Height = 30});

        ColumnDefinitions.Add(new ColumnDefinition {Width = 60});
        ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Star});
        ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Star});
        ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Star});
        ColumnDefinitions.Add(new ColumnDefinition {Width = 60});

        _touchBox = new BoxView
        {
            AutomationId = "light_selection_view"
        };
        // The touch box spans both rows and the first four columns, so taps anywhere except on the
        // identify column reach it. The image and labels are input transparent so touches pass
        // through them to the box.
        Children.Add(_touchBox);
        Grid.SetRowSpan(_touchBox, 2);
        Grid.SetColumnSpan(_touchBox, 4);

        _image = new LightImageView(true)
        {
            Margin = new Thickness(0, 0, 4, 0)
        };
        _image.InputTransparent = true;
        Children.Add(_image);
        Grid.SetRowSpan(_image, 2);

        _name = new SelmerelLabel
        {
            VerticalTextAlignment = TextAlignment.End,
            InputTransparent = true
        };

        // The name sits on the top row across columns 1 to 3. The subtitle sits below it across
        // columns 1 and 2, and the set names fill column 3 of the bottom row.
        ViewExtensions.Children_Add(this, _name, 1, 0);
        Grid.SetColumnSpan(_name, 3);

        _subtitle = new SelmerelMicroLabel
        {
            VerticalTextAlignment = TextAlignment.Start,
            FontAttributes = FontAttributes.Bold | FontAttributes.Italic,
            InputTransparent = true
        };
        ViewExtensions.Children_Add(this, _subtitle, 1, 1);
        Grid.SetColumnSpan(_subtitle, 2);

        _sets = new SelmerelMicroLabel
        {
            VerticalTextAlignment = TextAlignment.Start,
            HorizontalTextAlignment = TextAlignment.End,
            LineBreakMode = LineBreakMode.TailTruncation,
            FontAttributes = FontAttributes.Bold | FontAttributes.Italic,
            InputTransparent = true
        };
        ViewExtensions.Children_Add(this, _sets, 3, 1);

        // The identify button fills the last 60-unit column across both rows, outside the touch
        // box, and handles its own click and long press.
        _identifyButton = new SelmerelImageButton("icon_identify_small.png", true, false);
        _identifyButton.Clicked += IdentifyClickedHandler;
        _identifyButton.LongPress += IdentifyLongPressHandler;
        ViewExtensions.Children_Add(this, _identifyButton, 4, 0);
        Grid.SetRowSpan(_identifyButton, 2);

        // The touch effect is attached to the touch box further down, so cell taps and icon long
        // presses come only from the area the box covers.
        var effect = new TouchEffect(true);
        effect.Clicked += TouchEffectClickedHandler;
        effect.TouchAction += TouchEffectTouchActionHandler;
        effect.LongPress += IconLongPressHandler;


        // Accent colour while the view model is selected, gray otherwise.
        _touchBox.SetBinding(BackgroundColorProperty, "IsSelected",
            converter: new FuncConverter<bool, Color>(v => v
                ? SelmerelColors.AccentColor
                : SelmerelColors.GrayColor));

        _touchBox.Effects.Add(effect);

        this.SetBinding(TransactionIdProperty, "TransactionId");
    }

    private void IdentifyLongPressHandler()
    {
        Context?.OnIdentifyLongPress();
    }

    private void IconLongPressHandler(Point point)
    {
        Context?.OnIconLongPress();
    }

    private static void TransactionIdChanged(BindableObject bindable, object old, object newValue)
    {
        (bindable as LightSelectionCellView)?.Update();
    }

    private void Update()
    {
        // Nothing is drawn until a light view model is bound. The controls are created in the
        // constructor, so the null-forgiving uses below hold once past this check.
        if (Light == null) return;

        _name!.Text = Light.Name;
        _subtitle!.FormattedText = LightStatusTextFormatter.Get(Light);
        _sets!.Text = DataService.Instance.GetSetNamesString(Light);
        _image!.Update(Light);

        // Online and offline lights get two different fixed text colours, applied to the name,
        // subtitle and set labels alike.
        Color c = Light.IsOnline()
            ? Color.FromUint(0xFFBFBFBF)
            : Color.FromUint(0xFF5C5C5C);
        _name.TextColor = _subtitle.TextColor = _sets.TextColor = c;
        _identifyButton!.IsSelected = Light.IsIdentifyActive;
    }


    private void IdentifyClickedHandler()
    {
        // Sets identify on the light to the opposite of the button's current state, then flips the
        // button so it matches without waiting for Update.
        Light!.IsIdentifyActive = !_identifyButton!.IsSelected;
        _identifyButton.IsSelected = !_identifyButton.IsSelected;
    }

    /// <summary>
    /// Redraws as soon as a light view model is bound, because TransactionId may keep the same
    /// value and then would not trigger Update.
    /// </summary>
    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        if (BindingContext is LightSelectionCellViewModel)
        {
            Update();
        }
    }

    private void TouchEffectClickedHandler()
    {
        (BindingContext as LightSelectionCellViewModel)?.OnItemTapped();
    }


    private void TouchEffectTouchActionHandler(object? sender, TouchActionEventArgs e)
    {
        // Selectable cells show selection through the IsSelected binding, so this press feedback
        // only runs when IsSelectable is false. It sets the BoxView Color rather than its
        // background.
        if (IsSelectable) return;
        switch (e.Type)
        {
            case TouchActionType.Pressed:
                _touchBox!.Color = SelmerelColors.AccentColor;
                break;
            case TouchActionType.Released:
            case TouchActionType.Cancelled:
                _touchBox!.Color = SelmerelColors.GrayColor;
                break;
        }
    }
}
