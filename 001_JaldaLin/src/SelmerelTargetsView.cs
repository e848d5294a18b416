/*
 * Building blocks for a target editing screen: a three-column grid of target tiles, the tile
 * itself, two buttons and a name header. TargetGrid.LoadData rebuilds the tiles from a sequence of
 * targets. Each TargetGridTile passes its target back through a callback, which TargetGrid raises
 * again as TileClicked. FlowSetButton takes one of two forms depending on whether an icon is
 * given: an icon variant, or a variant with a picker of position counts read through
 * GetPositionsCount.
 */
namespace JaldaLin;

public class TargetGrid : Grid
{
    /// <summary>
    /// Number of grid rows filled by the last LoadData, used to size the control.
    /// </summary>
    private int _rows;

    private const int COLUMNS = 3;

    public event Action<ITarget> TileClicked;

    public TargetGrid()
    {
        ColumnSpacing = SelmerelSizes.Spacing;
        RowSpacing = SelmerelSizes.Spacing;
    }

    public void LoadData(IEnumerable<ITarget> targets, bool useAllPrefix)
    {
        Children.Clear();
        _rows = 0;
        int row = 0;
        int col = 0;
        var itemCount = 0;

        // row cycles through 0, 1, 2 and is passed in the same argument position that
        // AddLightsButton and SwitchWithLabel use for the column, while col advances after every
        // third item. _rows counts these groups, so 7 targets give _rows = 3.
        foreach (var target in targets)
        {
            if (row == 0) _rows++;

            var tile = new TargetGridTile(target, TileClickedHandler, useAllPrefix);

            this.Children_Add(tile, row, col);

            itemCount++;
            row++;
            if (itemCount % COLUMNS == 0)
            {
                col++;
                row = 0;
            }
        }

    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        var cellWidth = width;

        // Each cell is a third of the larger of the allocated width and the screen width, less
        // twice the spacing; the requested height adds one standard row height below the tile
        // rows.
        var cellHeight = Math.Max(cellWidth, SelmerelSizes.ScreenWidth) / 3 - SelmerelSizes.Spacing * 2;
        var minHeight = cellHeight * _rows + SelmerelSizes.StandardHeight;

        WidthRequest = cellWidth;
        HeightRequest = minHeight;

        // Only row definitions that already exist get the cell height.
        foreach (var rowDefinition in RowDefinitions)
        {
            rowDefinition.Height = cellHeight;
        }
    }

    private void TileClickedHandler(ITarget target)
    {
        TileClicked?.Invoke(target);
    }
}

public class TargetGridTile : SkiaTargetIcon
{
    private readonly ITarget _target;
    private readonly Action<ITarget> _callback;

    public TargetGridTile(ITarget target, Action<ITarget> callback, bool useAllPrefix)
    {
        _target = target;
        _callback = callback;

        BorderSize = SelmerelSizes.EffectRendererBorder;
        WithTitle = true;

        // The localized "all" prefix applies only to product targets, and only when useAllPrefix
        // is set.
        var allPrefix = target.Type == TargetTypes.Product ? $"{Localization.Current.all_target_prefix} " : string.Empty;

        TitleText = target.Name;
        if (useAllPrefix)
            TitleText = allPrefix + TitleText;

        IsFillFrame = true;
        // Icons are stretched only on phones.
        IsIconStretched = SystemInfo.Current.IsPhone;
        SetTarget(target);

        var touch = new SelmerelTouch().AddClickedHandler(ClickedHandler);
        touch.Attach(this);
    }

    private void ClickedHandler()
    {
        _callback(_target);
    }
}

public class AddLightsButton : Grid
{
    public event Action Clicked;

    public AddLightsButton()
    {
        ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition { Width = SelmerelSizes.Header }, new ColumnDefinition { Width = GridLength.Star },
        };

        Padding = new Thickness(10, 0);

        var icon = new Image
        {
            Source = ResourceHelper.GetImageSource("icons_add_from_lights.png"),
            WidthRequest = SelmerelSizes.Header,
            Margin = new Thickness(5),
        };

        this.Children_Add(icon, 0, 0);

        var label = new SelmerelLabel
        {
            Text = Localization.Current.targets_edit_add_lights_from_list,
            LineBreakMode = LineBreakMode.TailTruncation,
            VerticalTextAlignment = TextAlignment.Center,
        };
        this.Children_Add(label, 1, 0);

        var touch = new SelmerelTouch { }.AddClickedHandler(ButtonClicked);
        touch.Attach(this);
    }

    private void ButtonClicked()
    {
        Clicked?.Invoke();
    }
}

public class FlowSetButton : Grid
{
    private readonly PickerView _picker;
    private readonly List<string> _source;

    public event Action Clicked;

    public int GetPositionsCount()
    {
        // The icon variant has no picker and reports 0.
        if (_picker == null)
            return 0;

        // Stops any picker scroll before reading the selection, then parses the selected entry, so
        // index 0 gives 2.
        _picker.StopScrolling?.Invoke();
        return int.Parse(_source.ElementAt(_picker.SelectedIndex));
    }

    public FlowSetButton(string iconSource)
    {
        BackgroundColor = SelmerelColors.DarkGrayColor;

        RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        
        ColumnDefinitions.Add(new ColumnDefinition { Width = SelmerelSizes.StandardHeight * 2 });
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        ColumnDefinitions.Add(new ColumnDefinition { Width = SelmerelSizes.StandardHeight * 1.5 });

        HeightRequest = SelmerelSizes.PickerViewHeight;

        var label = new SelmerelLabel
        {
            LineBreakMode = LineBreakMode.WordWrap,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.Fill,
        };
        var arrow = new Image
        {
            Aspect = Aspect.AspectFit,
            Source = ResourceHelper.GetImageSource("ic_big_icon_arrow_right.png"),
            VerticalOptions = LayoutOptions.Fill,
            Margin = new Thickness(0, SelmerelSizes.Spacing),
        };

        // A non-null icon source builds the icon variant; null builds the variant with a picker of
        // position counts.
        if (iconSource != null)
        {
            label.Text = Localization.Current.targets_edit_flow_set_option2;
            AutomationId = "flow_option2_button";
            var icon = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Source = ResourceHelper.GetImageSource(iconSource),
            };

            this.Children_Add(icon, 0, 0);
        }
        else
        {
            label.Text = Localization.Current.targets_edit_flow_set_option1;
            AutomationId = "flow_position_button";
            // The entries are the strings 2 through 128.
            _source = Enumerable.Range(2, 127).Select(i => $"{i}").ToList();

            _picker = new PickerView { ItemsSource = _source, SelectedIndex = 0 };
            var frame = new Grid
            {
                Children = { _picker },
                IsClippedToBounds = true,
                WidthRequest = SelmerelSizes.StandardHeight,
                HeightRequest = SelmerelSizes.PickerViewHeight,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
            };
            this.Children_Add(frame, 0, 0);
        }

        // A tap anywhere on the grid raises Clicked.
        var tapGesture = new TapGestureRecognizer();
        tapGesture.Tapped += TappedHandler;
        GestureRecognizers.Add(tapGesture);

        this.Children_Add(label, 1, 0);
        this.Children_Add(arrow, 2, 0);
    }

    private void TappedHandler(object sender, TappedEventArgs e)
    {
        Clicked?.Invoke();
    }
}

public class SetHeaderView : Grid
{
    private readonly SelmerelEntry _name;

    /// <summary>
    /// Name and NameMaxLength read and write the entry directly.
    /// </summary>
    public string Name
    {
        get => _name.Text;
        set => _name.Text = value;
    }

    public int NameMaxLength
    {
        get => _name.MaxLength;
        set => _name.MaxLength = value;
    }

    public SetHeaderView()
    {
        Padding = new Thickness(20, 0);
        
        var nameLabel = new SelmerelLabel { Text = Localization.Current.general_name, VerticalTextAlignment = TextAlignment.Center, };

        _name = new SelmerelEntry { Margin = new Thickness(0, 0, 20, 0), HorizontalOptions = LayoutOptions.Fill};

        ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition { Width = GridLength.Auto },
            new ColumnDefinition { Width = GridLength.Star },
        };

        RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition { Height = GridLength.Auto }
        };

        Children.Add(nameLabel);
        Children.Add(_name);

        // The label stays in column 0 and the entry takes the remaining star width.
        Grid.SetColumn(_name, 1);
    }
}
