/*
 * Lists DMX profiles from DmxProfileRepository that fit the controller and the typed search text,
 * and switches the controller to the one the user taps. The list reloads on each appearance and,
 * through throttling, after edits to the search entry. Selecting a row pops the page and then
 * applies the profile's pixels, strobe, table and fan settings.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace JaldaLin;

public class DmxProfileSearchPage : SelmerelPage
{
    public DmxProfileSearchPage(DmxController controller)
    {
        AutomationId = nameof(DmxProfileSearchPage);
        _controller = controller;
        // Starts empty. ReloadData fills it, and the ListView stays bound to this same instance.
        _profiles = new ObservableListCollection<DmxProfileInfo>(new List<DmxProfileInfo>());
        Title = Localization.Current.dmx_profile_search_page_title;
        _cts = new CancellationTokenSource();

        var root = new Grid
        {
            Margin = SelmerelSizes.Spacing,
            RowSpacing = SelmerelSizes.Spacing,
            ColumnSpacing = 0,
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            },
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) }
            }
        };

        var label = new SelmerelLabel
        {
            Text = "Search:",
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center
        };
        _entry = new SelmerelEntry();
        _entry.TextChanged += EntryTextChangedHandler;
        _list = new ListView(ListViewCachingStrategy.RecycleElement)
        {
            BackgroundColor = Colors.Black,
            RowHeight = (int)SelmerelSizes.StandardHeight,
            SeparatorColor = Colors.Transparent,
            ItemsSource = _profiles,
            ItemTemplate = new DataTemplate(() => new ViewCell
            {
                View = new DmxProfileInfoView()
            })
        };
        _list.Effects.Add(new AllowsSelectionEffect());
        _list.ItemSelected += ListItemSelectedHandler;

        root.Children_Add(label, 0, 0);
        root.Children_Add(_entry, 1, 0);
        root.Children_Add(_list, 0, 1);
        Grid.SetColumnSpan(_list, 2);

        SetContent(root);
    }

    private readonly DmxController _controller;
    private readonly ObservableListCollection<DmxProfileInfo> _profiles;
    private CancellationTokenSource _cts;
    private readonly SelmerelEntry _entry;
    private ListView _list;

    /// <summary>
    /// These are read from the controller on every filter call, so filtering follows its current
    /// state.
    /// </summary>
    private bool AX => _controller.AX;
    private bool HasFan => _controller.HasFan;
    private bool OnePixel => _controller.PixelCountAll == 1;

    protected override void OnAppearing()
    {
        base.OnAppearing();
        ReloadData();
    }

    private async void ListItemSelectedHandler(object sender, SelectedItemChangedEventArgs e)
    {
        var info = (DmxProfileInfo)e.SelectedItem;
        // The page is popped before the profile change is applied.
        await SelmerelNavigation.Current.PopAsync();
        _controller.ChangeProfile(info.Pixels, info.Strobe, info.Table, info.Fan);
    }

    private void EntryTextChangedHandler(object sender, TextChangedEventArgs e)
    {
        // Keystrokes don't reload directly. Each one goes through Throttling.Run with 500 and the
        // shared _cts passed by ref.
        Throttling.Run(500, ref _cts, ReloadData);
    }

    private void ReloadData()
    {
        // Sorted by Profile. The bound collection is cleared and refilled in place rather than
        // replaced.
        var data = DmxProfileRepository.ProfileInfos.Values.Where(FilterProfileInfo).OrderBy(x => x.Profile);
        _profiles.Clear();
        foreach (var x in data)
        {
            _profiles.Add(x);
        }
    }

    /// <summary>
    /// A profile is kept only if its AX matches the controller, it needs no fan the controller
    /// lacks, it fits a one-pixel controller and its Text contains the query. For example, a
    /// controller with PixelCountAll 1 and HasFan false sees only ONE_0 profiles whose Fan isn't
    /// ON.
    /// </summary>
    private bool FilterProfileInfo(DmxProfileInfo info)
    {
        if (info.AX != AX)
        {
            return false;
        }

        if (info.Fan == DmxFan.ON && !HasFan)
        {
            return false;
        }

        if (OnePixel && info.Pixels != DmxPixels.ONE_0)
        {
            return false;
        }

        var query = _entry.Text;
        // An empty query keeps every profile that passed the checks above. Otherwise matching
        // ignores case and culture.
        return string.IsNullOrEmpty(query) || info.Text.IndexOf(query, System.StringComparison.InvariantCultureIgnoreCase) >= 0;
    }

}
