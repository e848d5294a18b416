/*
 * Builds a popup card as a six-row grid: a title, an accent line, a content area, a separator, a
 * row of buttons and a closing separator. Subclasses fill the content and add buttons. The
 * separators and the button row stay hidden until the first button is added. The host calls
 * Appearing, which returns a task, and later Disappearing, which completes that task with whatever
 * PopupResult the subclass has set by then. Cancel is the result if nothing changes it.
 */
namespace JaldaLin;

public class BasePopup : Grid, IPopup
{
    public bool AsPage { get; set; }

    /// <summary>
    /// Starts as Cancel in the constructor, so closing without setting it reports Cancel.
    /// </summary>
    protected PopupResult PopupResult { get; set; }
    protected void SetPopupResult(PopupResult result)
    {
        PopupResult = result;
    }

    /// <summary>
    /// Write-only; it forwards straight to the title label's Text.
    /// </summary>
    public string Title { set => _title.Text = value; }
    public View Content
    {
        get => _content.Content;
        set => _content.Content = value;
    }
    protected void SetContent(View content)
    {
        Content = content;
    }
    /// <summary>
    /// Puts the view in a ScrollView that fills vertically, which only gets room to scroll when the
    /// content row is Star, as it is for IScrollPopup subclasses.
    /// </summary>
    protected void SetScrollContent(View content)
    {
        var scrollView = new ScrollView {
            VerticalOptions = LayoutOptions.Fill,
            Content = content,
        };
        SetContent(scrollView);
    }

    protected readonly Label _title;
    protected readonly ContentView _content;
    private readonly BoxView _line1;
    private readonly Grid _buttons;
    private readonly BoxView _line2;

    /// <summary>
    /// Created fresh by each Appearing call and completed by Disappearing; stays null until the
    /// first Appearing.
    /// </summary>
    private TaskCompletionSource<PopupResult>? _tcs;

    protected BasePopup()
    {
        // An IScrollPopup gets a Star content row that takes the remaining height; any other popup
        // gets an Auto row that sizes to its content.
        var rowScrollContent = this is IScrollPopup ? GridLength.Star : GridLength.Auto;

        BackgroundColor = SelmerelColors.DarkGrayColor;
        RowSpacing = 0;
        ColumnSpacing = 0;
        RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition { Height = GridLength.Auto }, // title
            new RowDefinition { Height = GridLength.Auto }, // line 1
            new RowDefinition { Height = rowScrollContent}, // content
            new RowDefinition { Height = GridLength.Auto }, // line 2
            new RowDefinition { Height = GridLength.Auto }, // buttons
            new RowDefinition { Height = GridLength.Auto }, // line 3
        };
        ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition { Width = GridLength.Star }
        };

        _title = new SelmerelLabel
        {
            HeightRequest = SelmerelSizes.StandardHeight,
            Padding = new Thickness(12, 6),
            FontAttributes = FontAttributes.Bold,
            TextColor = SelmerelColors.AccentColor,
            VerticalTextAlignment = TextAlignment.Center,
        };
        this.Children_Add(_title, 0, 0);

        var line0 = new BoxView {
            HeightRequest = 2,
            Color = SelmerelColors.AccentColor,
        };
        this.Children_Add(line0, 0, 1);

        _content = new ContentView {
            Padding = 1,
        };
        this.Children_Add(_content, 0, 2);

        _line1 = new SeparatorLine {
            IsVisible = false
        };
        this.Children_Add(_line1, 0, 3);

        _buttons = new Grid {
            ColumnSpacing = 1,
            IsVisible = false,
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition {Height = 44}
            }
        };
        this.Children_Add(_buttons, 0, 4);

        _line2 = new SeparatorLine {
            IsVisible = false
        };
        this.Children_Add(_line2, 0, 5);

        PopupResult = PopupResult.Cancel;
    }

    /// <summary>
    /// Returns the button row to its empty, hidden state, so the next AddButtonView call takes the
    /// first-button branch again.
    /// </summary>
    protected void ClearButtons()
    {
        _buttons.ColumnDefinitions.Clear();
        _buttons.Children.Clear();
        _buttons.IsVisible = _line1.IsVisible = _line2.IsVisible = false;
    }

    protected Button AddButton(string text, EventHandler? clicked = null)
    {
        var button = CreateButton(text, clicked);
        AddButtonView(button);
        return button;
    }
    protected SelmerelButton AddOKButton(EventHandler? clicked = null)
    {
        var button = CreateButton(Localization.Current.general_ok, clicked);
        button.AutomationId = "popup_ok";
        AddButtonView(button);
        return button;
    }
    protected Button AddCancelButton(EventHandler? clicked = null)
    {
        var button = CreateButton(Localization.Current.general_cancel, clicked);
        button.AutomationId = "popup_cancel";
        AddButtonView(button);
        return button;
    }
    /// <summary>
    /// Keeps the button grid laid out as button, 1-unit separator, button and so on. The first view
    /// goes to column 0. The second adds a width-1 column holding a vertical line at column 1, then
    /// a Star column holding the view at column 2, giving widths Star, 1, Star.
    /// </summary>
    protected void AddButtonView(View view)
    {
        if (_buttons.Children.Count == 0)
        {
            _buttons.IsVisible = _line2.IsVisible = _line1.IsVisible = true;
        }
        else
        {
            _buttons.ColumnDefinitions.Add(new()
            {
                Width = 1
            });
            var line = new SeparatorLine(false);
            _buttons.Children_Add(line, _buttons.Children.Count, 0);
        }
        _buttons.ColumnDefinitions.Add(new()
        {
            Width = GridLength.Star
        });
        // The new column index equals the child count read before the view is added, which is also
        // the index of the column just created.
        Grid.SetColumn(view, _buttons.Children.Count);
        _buttons.Children.Add(view);
        // Called after the Add, so the layout has at least one child when RaiseChild takes the
        // maximum ZIndex.
        _buttons.RaiseChild(view);
    }

    protected SelmerelButton CreateButton(string text, EventHandler? clicked)
    {
        var button = new SelmerelButton(false) {
            Text = text,
            HorizontalOptions = LayoutOptions.Fill,
            BackgroundColor = Colors.Transparent,
        };
        if (clicked != null)
        {
            button.Clicked += clicked;
        }
        return button;
    }

    /// <summary>
    /// Each call replaces the previous completion source, so a task returned earlier is never
    /// completed if Appearing runs again before Disappearing.
    /// </summary>
    public Task<PopupResult> Appearing()
    {
        _tcs = new TaskCompletionSource<PopupResult>();
        OnAppearing();
        return _tcs.Task;
    }
    public void Disappearing()
    {
        OnDisappearing();
        // Does nothing if Appearing was never called. A second Disappearing on the same source
        // throws, because SetResult is not allowed on a task that is already completed.
        _tcs?.SetResult(PopupResult);
    }
    protected virtual void OnAppearing() { }
    protected virtual void OnDisappearing() { }

    /// <summary>
    /// Thin grey line: horizontal lines set only a height of 1, vertical ones set only a width of
    /// 1.
    /// </summary>
    protected class SeparatorLine : BoxView
    {
        public SeparatorLine(bool horizontal = true)
        {
            if (horizontal)
            {
                HeightRequest = 1;
            }
            else
            {
                WidthRequest = 1;
            }
            Color = Color.FromUint(0xFF555555);
        }
    }
}
