/*
 * Builds one tile for a keypad target as a three-row, seven-column grid and passes taps to its
 * owner through three callback fields. A transparent box across the tile catches selection taps.
 * The icon and label are input-transparent, so taps pass through them to that box. The identify
 * button sits on top and raises its own callbacks. Selection, label text and identify state follow
 * the bound KeypadTargetItemViewModel, and the icon's target kind is set when the binding context
 * changes.
 */
namespace JaldaLin;

/// <summary>
/// Tile that represents a keypad selectable target.
/// Visuals:
///                               
///  +-------+-------+---------+---+---+-+
///  | +---+ | Azura | 0       | ! | E | |
///  | | O | |       | CH      | O | M | |
///  | +---+ +-------+---------+---+---+-+
/// - left side (blue)
/// - tile main
/// - right side
/// Set the binding context as <see cref="KeypadTargetItemViewModel"/>.
/// </summary>
public class KeypadTargetItemView : Grid
{
    /// <summary>
    /// Callbacks receive the tile's BindingContext cast to KeypadTargetItemViewModel, which is null
    /// if the context is of another type.
    /// </summary>
    public Action<KeypadTargetItemViewModel>? OnClicked;
    public Action<KeypadTargetItemViewModel>? OnIdentifyClicked;
    /// <summary>
    /// Raised by a long press on the identify button; it carries no view model.
    /// </summary>
    public Action? OnIdentifyAllClicked;

    private readonly SkiaTargetIcon _targetIcon;

    public KeypadTargetItemView()
    {
        //===GRID BACKGROUND===//
        RowSpacing = 0;
        ColumnSpacing = 5;

        int leftBlueWidth = 54;
        int rightButtonsWidth = 54;
        int rightBlueWidth = 54;

        int marginsHorizontal = 0;
        int marginsVertical = 5;
        int mainTileHeight = 54;

        // Rows are 5, 54 and 5 units high: only the middle row holds content, and the outer rows
        // act as vertical margins.
        RowDefinitions.Add(new RowDefinition { Height = new GridLength(marginsVertical) });
        RowDefinitions.Add(new RowDefinition { Height = new GridLength(mainTileHeight) });
        RowDefinitions.Add(new RowDefinition { Height = new GridLength(marginsVertical) });
        // Columns 0 and 6 are zero-width margins and column 1 is the 54-wide icon. Column 2
        // stretches for the label, column 3 is auto-sized, columns 4 and 5 are 54 wide, and the
        // identify button uses column 5.
        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(marginsHorizontal) });
        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(leftBlueWidth) });
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rightBlueWidth) });
        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rightButtonsWidth) });
        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(marginsHorizontal) });

        var background = new BoxView { BackgroundColor = SelmerelColors.DefaultBackgroundColor };
        this.Children_Add(background, 0, 0);
        // Spanning all 7 columns and 3 rows paints the margins too.
        Grid.SetColumnSpan(background, 7);
        Grid.SetRowSpan(background, 3);

        //===SELECTION===//
        var selection = new BoxView { BackgroundColor = Colors.Transparent };
        var selectionTap = new TapGestureRecognizer();
        selectionTap.Tapped += TargetOnClickedHandler;
        selection.GestureRecognizers.Add(selectionTap);
        this.Children_Add(selection, 1, 1);
        // Spanning columns 1 to 5 makes the whole middle row tappable. It is added before the icon
        // and label, so they draw over it.
        Grid.SetColumnSpan(selection, 5);

        //===ICON===//
        _targetIcon = new SkiaTargetIcon()
        {
            InputTransparent = true,
            IsFillFrame = true,
            WithTitle = false,
            IsSelected = false,
            BorderSize = SelmerelSizes.EffectRendererBorder,
            IsIconStretched = true,
        };
        this.Children_Add(_targetIcon, 1, 1);

        //===LABELS===//
        var labelId = new DoubleLabel()
        {
            InputTransparent = true
        };
        this.Children_Add(labelId, 2, 1);

        //===RIGHT ICONS===//
        var identify = new SelmerelImageButton("icon_identify.png", true, false)
        {
            BackgroundColor = Colors.Transparent,
        };
        // Added after the selection box, so taps on column 5 reach this button rather than the
        // selection.
        this.Children_Add(identify, 5, 1);
        
        identify.Clicked += IdentifyButtonClickedHandler;
        identify.LongPress += IdentifyButtonLongPressHandler;

        //===BINDING===//
        _targetIcon.SetBinding(
            SkiaIconBase.IsSelectedProperty,
            nameof(KeypadTargetItemViewModel.IsSelected));
        
        labelId.SetBinding(
            Label.TextProperty,
            nameof(KeypadTargetItemViewModel.Text));

        identify.SetBinding(
            SelmerelImageButton.IsSelectedProperty,
            nameof(KeypadTargetItemViewModel.IsIdentifyActive));
    }
    
    private void TargetOnClickedHandler(object? sender, EventArgs e)
    {
        OnClicked?.Invoke(BindingContext as KeypadTargetItemViewModel);
    }

    private void IdentifyButtonClickedHandler()
    {
        OnIdentifyClicked?.Invoke(BindingContext as KeypadTargetItemViewModel);
    }
    
    private void IdentifyButtonLongPressHandler()
    {
        OnIdentifyAllClicked?.Invoke();
    }
    
    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        if (BindingContext is not KeypadTargetItemViewModel viewModel)
            return;
        
        // Type, SetSize and ProdId are read-only on the view model and not bound, so the icon is
        // set here once per binding context. Context types other than the view model leave the
        // icon unchanged.
        _targetIcon.SetTarget(viewModel.Type, viewModel.SetSize, viewModel.ProdId);
    }
}
