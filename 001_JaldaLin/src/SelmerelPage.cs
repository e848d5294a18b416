/*
 * Base pages for the app: they hide the built-in navigation bar and wrap their content in a
 * one-cell grid. SelmerelPage adds its own header row with a back button, logo, title and item
 * area above a replaceable content view. It also routes the hardware back button to the first open
 * popup before popping the page.
 */
using System.Diagnostics;

namespace JaldaLin;

/// <summary>
/// SetPageContent stores the layout as PageContent. ShowPopup adds inline popups to this page type.
/// </summary>
public class SelmerelBasePage : ContentPage, ISelmerelPage
{
    public SelmerelPageContent PageContent { get; private set; }

    protected void SetPageContent(SelmerelPageContent layout)
    {
        PageContent = layout;

        Content = new Grid
        {
            RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
            ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
            RowSpacing = 0,
            ColumnSpacing = 0,
            Children = { layout }
        };
    }

    protected SelmerelBasePage()
    {
        // The built-in navigation bar is hidden; SelmerelPage draws its own header row instead.
        NavigationPage.SetHasNavigationBar(this, false);
        BackgroundColor = SelmerelColors.DefaultBackgroundColor;
    }
}

/// <summary>
/// Subclasses must use SetContent or SetScrollContent, because the Content setter here is shadowed
/// and does nothing.
/// </summary>
public class SelmerelPage : SelmerelBasePage, IGlobalTouchHandler
{
    private readonly SelmerelImageButton _navigationBack;
    private readonly Microsoft.Maui.Controls.Label _navigationTitle;
    private readonly StackLayout _navigationBarItems;

    private readonly SelmerelPageContent _grid;

    private View _content;

    protected SelmerelPage() : base()
    {
        _navigationBack = new SelmerelImageButton { Source = ResourceHelper.GetImageSource("navigation_previous_item.png"), VerticalOptions = LayoutOptions.Center, HeightRequest = SelmerelSizes.Header, WidthRequest = SelmerelSizes.Header };
        _navigationBack.Clicked += OnNavigatingBack;

        var navigationLogo = new Image { Source = ResourceHelper.GetImageSource("toolbar_logo.png"), VerticalOptions = LayoutOptions.Center, HeightRequest = SelmerelSizes.Header, WidthRequest = SelmerelSizes.Header };

        _navigationTitle = new SelmerelLabel { VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill, VerticalTextAlignment = TextAlignment.Center };

        _navigationBarItems = new StackLayout { BackgroundColor = SelmerelColors.DefaultBackgroundColor, Orientation = StackOrientation.Horizontal, Spacing = 1 };

        // The columns are, in order: back button, logo, a star-sized title that takes the leftover
        // width, and the auto-sized bar items. Each child is moved to its column by the SetColumn
        // calls below.
        var navigationPanel = new Grid
        {
            BackgroundColor = SelmerelColors.DefaultBackgroundColor,
            RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
            ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Auto } },
            RowSpacing = 0,
            ColumnSpacing = 0,
            Children =
            {
                _navigationBack,

                navigationLogo,

                _navigationTitle,

                _navigationBarItems
            }
        };
        Grid.SetColumn(navigationLogo, 1);
        Grid.SetColumn(_navigationTitle, 2);
        Grid.SetColumn(_navigationBarItems, 3);

        // Row 0 has the fixed header height and holds the navigation panel; row 1 takes the
        // remaining space for the page content.
        _grid = new SelmerelPageContent
        {
            RowDefinitions = { new RowDefinition { Height = SelmerelSizes.Header }, new RowDefinition { Height = GridLength.Star } },
            ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
            RowSpacing = 0,
            Children =
            {
                navigationPanel
            }
        };

        SetPageContent(_grid);
    }

    /// <summary>
    /// Hides ContentPage.Content so callers cannot replace the header grid; an assignment only
    /// breaks into the debugger.
    /// </summary>
    public new View Content 
    {
        set
        {
            Debugger.Break();
            /* shadowing base */
        }
    }

    protected override void OnAppearing()
    {
        SelmerelContainer.Current.Resolve<IImporter>().CheckForImport("SelmerelPage.OnAppearing");
        GlobalTouchHandlerHelper.OnAppearing(this);
        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        GlobalTouchHandlerHelper.OnDisappearing();
        base.OnDisappearing();
    }

    protected void ActivateHiddenFeature()
    {
        // Five quick taps on the title run OnHiddenFeature.
        var tapGestureRecognizer = new MultiTapGestureRecognizer(OnHiddenFeature, 5);
        _navigationTitle.GestureRecognizers.Add(tapGestureRecognizer);
    }

    protected virtual void OnHiddenFeature()
    {
    }

    protected void AddNavigationBarItem(View item)
    {
        _navigationBarItems.Children.Add(item);
    }

    /// <summary>
    /// The previous content view is removed before the new one is added, so only one content view
    /// sits in the grid at a time.
    /// </summary>
    protected void SetContent(View content)
    {
        if (_content != null)
        {
            _grid.Children.Remove(_content);
        }
        _content = content;
        _grid.Children_Add(content, 0, 1);
    }

    protected void SetScrollContent(View content)
    {
        var scrollView = new CustomScrollView2 { Content = content };
        SetContent(scrollView);
    }

    protected string Title
    {
        set
        {
            _navigationTitle.Text = value;
        }
    }

    protected virtual void OnNavigatingBack()
    {
        SelmerelNavigation.Current.PopAsync();
    }

    /// <summary>
    /// Returning true stops the platform's default back handling; the real work is posted to the
    /// main thread.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            // The first popup found inside this page is closed; the page itself is popped only
            // when no popup is open.
            var popup = UIUtils.Find<IPopup>(this).FirstOrDefault();
            if (popup != null)
            {
                SelmerelNavigation.Current.ClosePopup(popup);
            }
            else
            {
                SelmerelNavigation.Current.PopAsync();
            }
        });
        return true;
    }

    /// <summary>
    /// Returning false means this page never claims global touches itself; touches handed to it go
    /// on to the current slider, if there is one.
    /// </summary>
    bool IGlobalTouchHandler.GlobalTouchShouldReceive(double x, double y)
    {
        return false;
    }

    void IGlobalTouchHandler.GlobalTouchHandler(TouchActionType type, double x, double y)
    {
        BaseSlider.Current?.GlobalTouchHandler(type, x, y);
    }
}

public class SelmerelPageContent : Grid
{

}
