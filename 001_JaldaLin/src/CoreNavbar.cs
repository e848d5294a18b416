
/*
 * Builds the app header as a three-row, six-column grid with the logo, app name, a shared app
 * toolbar, five switchable per-tab toolbars and a bottom progress bar. Callers fill a tab toolbar
 * by index, then show it with ActivateTabToolbar. OnMessage drives the progress bar and
 * SetLayersBroadcastingWarning sets a flag; both then call Refresh, which derives the start and
 * stop button visibility from that flag and the bar.
 */
namespace JaldaLin;

public class CoreNavbar : Grid, INavigationLayersBroadcastElement
{
    private readonly ProgressBar _progress;

    private readonly StackLayout _appToolbar;
    private readonly StackLayout[] _tabToolbars;

    private readonly ToolbarButton _broadcastStartButton;
    private readonly ToolbarButton _broadcastStopButton;

    /// <summary>
    /// Changed only through SetLayersBroadcastingWarning; the start button can show only while this
    /// is true.
    /// </summary>
    private bool _broadcastingWarning = false;

    public CoreNavbar()
    {
        BackgroundColor = SelmerelColors.DefaultBackgroundColor;
        // Five slots, matching the loop below that fills indexes 0 to 4; every index-taking method
        // relies on this range.
        _tabToolbars = new StackLayout[5];

        ColumnSpacing = 0;
        RowSpacing = 0;

        var borderSpacing = SelmerelSizes.Spacing * 1.5;
        // Middle row takes the header height minus both border rows, so the three rows add up to
        // exactly SelmerelSizes.Header.
        var primarySize = SelmerelSizes.Header - (2 * borderSpacing);

        //
        // grid controls the app frame margins/header height
        //
        RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition { Height = new GridLength(borderSpacing) }, // top border
            new RowDefinition { Height = new GridLength(primarySize) }, // header/footer size
            new RowDefinition { Height = new GridLength(borderSpacing) }, // bottom border
        };

        ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition { Width = new GridLength(SelmerelSizes.Header) }, // left border
            new ColumnDefinition { Width = GridLength.Auto }, // sidebar
            new ColumnDefinition { Width = GridLength.Star }, // mid
            new ColumnDefinition { Width = GridLength.Auto }, // buttons
            new ColumnDefinition { Width = GridLength.Auto }, // tools
            new ColumnDefinition { Width = new GridLength(SelmerelSizes.Header) } // right border
        };

        var appIcon = new Image
        {
            Source = ResourceHelper.GetImageSource("toolbar_logo.png"),
            Aspect = Aspect.AspectFit,
        };
        this.Children_Add(appIcon, 0, 0);
        Grid.SetRowSpan(appIcon, 3);

        var appLabel = new SelmerelLabel
        {
            Text = AppInfo.AppNameLong,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center
        };
        this.Children_Add(appLabel, 1, 0);
        Grid.SetRowSpan(appLabel, 3);

        _appToolbar = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        this.Children_Add(_appToolbar, 3, 0);
        Grid.SetRowSpan(_appToolbar, 3);

        // All five toolbars share grid column 4 and start hidden, so ActivateTabToolbar decides
        // which one is seen.
        for (var i = 0; i <= 4; i++)
        {
            var tabToolbar = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, IsVisible = false };
            this.Children_Add(tabToolbar, 4, 0);
            Grid.SetRowSpan(tabToolbar, 3);

            _tabToolbars[i] = tabToolbar;
        }

        // Starts hidden at full value; OnMessage sets both its visibility and its value.
        _progress = new ProgressBar
        {
            VerticalOptions = LayoutOptions.End,
            Progress = 1,
            IsVisible = false
        };
        this.Children_Add(_progress, 0, 2);
        Grid.SetColumnSpan(_progress, 6);

        // Spans the logo, name and star columns across all three rows.
        var sidebar = new BoxView();
        this.Children_Add(sidebar, 0, 0);
        Grid.SetColumnSpan(sidebar, 3);
        Grid.SetRowSpan(sidebar, 3);

        _broadcastStartButton = new ToolbarButton("ic_action_refresh.png", false);
        _broadcastStopButton = new ToolbarButton("ic_action_cancel.png", false);

        AddAppToolbarButtons(new[]
        {
            _broadcastStartButton,
            _broadcastStopButton
        });

        _broadcastStartButton.Clicked += StartLayersBroadcast;
        _broadcastStopButton.Clicked += StopLayersBroadcast;

        // Sets the initial button state: the flag is false and the bar hidden, so both broadcast
        // buttons start hidden.
        Refresh();
    }

    private void AddAppToolbarButtons(IEnumerable<SelmerelImageButton> buttons)
    {
        foreach (var button in buttons)
        {
            _appToolbar.Children.Add(button);
        }
    }

    /// <summary>
    /// Only empties the stack and leaves its visibility unchanged; an index outside 0 to 4 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void ClearToolbar(int index)
    {
        _tabToolbars[index].Children.Clear();
    }

    public void AddTabToolbarButtons(int index, IEnumerable<SelmerelImageButton> buttons)
    {
        var stack = _tabToolbars[index];

        foreach (var button in buttons)
        {
            stack.Children.Add(button);
        }
    }

    /// <summary>
    /// Hides every tab toolbar, then shows the chosen one, so at most one is visible; an
    /// out-of-range index throws after the others are already hidden.
    /// </summary>
    public void ActivateTabToolbar(int index)
    {
        foreach (var t in _tabToolbars)
        {
            if (t.IsVisible)
            {
                t.IsVisible = false;
            }
        }

        _tabToolbars[index].IsVisible = true;
    }

    /// <summary>
    /// Start shows only when the warning is on and no broadcast is in progress, and stop shows
    /// exactly while the bar is visible, so the two never show together.
    /// </summary>
    private void Refresh()
    {
        _broadcastStartButton.IsVisible = _broadcastingWarning && !_progress.IsVisible;
        _broadcastStopButton.IsVisible = _progress.IsVisible;
    }

    /// <summary>
    /// Does nothing when the current navigation holds no CoreNavbar.
    /// </summary>
    public static void SetLayersBroadcastingWarning(bool enabled)
    {
        var navbar = SelmerelNavigation.Current.FindFirst<CoreNavbar>();

        if (navbar == null)
        {
            return;
        }

        navbar._broadcastingWarning = enabled;
        navbar.Refresh();
    }

    /// <summary>
    /// These handlers do not call Refresh; button state changes when OnMessage or
    /// SetLayersBroadcastingWarning next runs.
    /// </summary>
    private void StartLayersBroadcast()
    {
        LayersBroadcastStarter.StartNow();
    }

    private void StopLayersBroadcast()
    {
        LayersBroadcastStarter.Stop();
    }

    /// <summary>
    /// Progress is a percentage: 40 shows the bar at 0.4, while 100 or more hides it, which hides
    /// stop and lets start show again if the warning is on.
    /// </summary>
    void INavigationLayersBroadcastElement.OnMessage(int progress)
    {
        _progress.IsVisible = progress < 100;
        _progress.Progress = 0.01 * progress;

        Refresh();
    }
}
