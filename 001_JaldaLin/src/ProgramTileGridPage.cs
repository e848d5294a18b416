/*
 * Shows the program tile grid with an optional header that names the program pages on screen and
 * offers a search button. RenderData from the base grid records the screen index. Once the header
 * exists, Refresh maps that index to one or two stored program pages, depending on the small-tiles
 * preference. Tapping a page name opens a text popup, saves the new name through DataService and
 * refreshes the header. The search button opens the jump-to popup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

// ReSharper disable AsyncVoidMethod

namespace JaldaLin;

public class ProgramTileGridPage : TileGridPage<IProgram, ProgramTileView>
{
    TileLabel _name1;

    TileLabel _name2;

    BoxView _separator;

    /// <summary>
    /// These are the program-page indices shown in the left and right header labels. Refresh
    /// recomputes them from _index.
    /// </summary>
    int _firstIndex;

    int _secondIndex;

    Grid _headerLayout;

    /// <summary>
    /// Holds the screen index last passed to RenderData. Refresh derives both page indices from it.
    /// </summary>
    int _index;

    public ProgramTileGridPage()
    {
        // The header is shown only when the name_pages preference is set.
        HasHeader = SelmerelPref.name_pages;
    }

    protected override View GetHeaderView()
    {
        _headerLayout = new Grid
        {
            ColumnSpacing = 0,
            HeightRequest = SelmerelSizes.StandardHeight,
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto }
            }
        };

        // There are five columns: a StandardHeight-wide slot, a star column, the 2-wide separator,
        // a second star column, and a StandardHeight slot for search. _name1 spans the first two
        // columns, so the two outer slots balance each other.
        _headerLayout.ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition { Width = SelmerelSizes.StandardHeight },
            new ColumnDefinition { Width = GridLength.Star },
            new ColumnDefinition { Width = 2 },
            new ColumnDefinition { Width = GridLength.Star },
            new ColumnDefinition { Width = SelmerelSizes.StandardHeight }
        };

        _name1 = new TileLabel
        {
            AutomationId = "program_page_name_1",
            Padding = new Thickness(5, 0)
        };
        // The lambda reads _firstIndex when the label is tapped, not when the handler is
        // subscribed. It therefore edits the page that the last Refresh put in the label, and the
        // same holds for _name2.
        _name1.Clicked += () => EditPageName(_firstIndex);

        _name2 = new TileLabel
        {
            AutomationId = "program_page_name_2",
            Padding = new Thickness(5, 0)
        };
        _name2.Clicked += () => EditPageName(_secondIndex);

        var search = new SelmerelImageButton
        {
            HeightRequest = SelmerelSizes.StandardHeight,
            AutomationId = "programs_search_button",
            Source = ResourceHelper.GetImageSource("search_icon.png")
        };
        search.Clicked += SearchHandler;

        _separator = new BoxView
        {
            WidthRequest = 2,
            Color = SelmerelColors.AccentColor,
            Margin = new Thickness(0, 5)
        };

        _headerLayout.Children_Add(_name1, 0, 0);
        Grid.SetColumnSpan(_name1, 2);
        _headerLayout.Children_Add(_separator, 2, 0);
        _headerLayout.Children_Add(_name2, 3, 0);
        _headerLayout.Children_Add(search, 4, 0);

        return _headerLayout;
    }

    async void SearchHandler()
    {
        var page = new SearchProgramPagePopup();
        await SelmerelNavigation.Current.ShowPopup(page);
    }

    public override void RenderData(IEnumerable<IProgram> data, int index, bool isArrange = false)
    {
        base.RenderData(data, index, isArrange);
        // The index is stored after the base call. Refresh, whether run here or later from
        // EditPageName, then works from the current screen index.
        _index = index;
        // The header is initialized after the first RenderData. So a null check is required.
        if (_headerView != null)
        {
            Refresh();
        }
    }

    /// <summary>
    /// With small tiles, one screen holds two program pages, so screen index 3 becomes pages 6 and
    /// 7, both named and split by the separator. Otherwise screen 3 shows page 3 alone, and the
    /// second label, the separator and the label's column are collapsed.
    /// </summary>
    void Refresh()
    {
        _firstIndex = _index;
        if (SelmerelPref.small_tiles)
        {
            _firstIndex *= 2;
        }

        _secondIndex = _firstIndex + 1;
        _name1.Text = GetPageName(_firstIndex);
        if (SelmerelPref.small_tiles)
        {
            _name2.Text = GetPageName(_secondIndex);
            _name2.IsVisible = true;
            _separator.IsVisible = true;
            _headerLayout.ColumnDefinitions[3].Width = GridLength.Star;
            _name1.Padding = new Thickness(5, 0);
        }
        else
        {
            _separator.IsVisible = false;
            _name2.IsVisible = false;
            _headerLayout.ColumnDefinitions[3].Width = 0;
            // With the right label gone, a left padding of StandardHeight offsets the search
            // button's column on the other side.
            _name1.Padding = new Thickness(SelmerelSizes.StandardHeight, 0, 5, 0);
        }
    }

    /// <summary>
    /// Returns null when DataService has no page at that index, which leaves the label text null.
    /// </summary>
    static string? GetPageName(int index)
    {
        var page = DataService.Instance.GetProgramPage(index);
        if (page == null)
        {
            Debugger.Break();
        }

        return page?.Name;
    }

    async void EditPageName(int index)
    {
        var page = DataService.Instance.GetProgramPage(index);
        if (page == null)
        {
            Debugger.Break();
            return;
        }

        var popup = new TextEntryPopup()
        {
            Title = "Change Page Name",
            Text = page.Name
        };
        var result = await SelmerelNavigation.Current.ShowPopup(popup);

        // Cancelling, or any other non-OK result, leaves the stored name untouched.
        if (result != PopupResult.OK)
        {
            return;
        }

        page.Name = popup.Text;
        // The page is saved as a one-element batch. Refresh then re-reads both labels from
        // DataService.
        DataService.Instance.InsertOrUpdateProgramPages(new[] { page });
        this.Refresh();
    }

    /// <summary>
    /// A bold, centered, single-line label that turns taps into a Clicked event with no parameters.
    /// </summary>
    class TileLabel : SelmerelLabel
    {
        public event Action? Clicked;

        public TileLabel()
        {
            VerticalTextAlignment = TextAlignment.Center;
            FontAttributes = FontAttributes.Bold;
            HeightRequest = SelmerelSizes.StandardHeight;
            MaxLines = 1;
            LineBreakMode = LineBreakMode.TailTruncation;
            HorizontalTextAlignment = TextAlignment.Center;
            BackgroundColor = Colors.Transparent;
            VerticalOptions = LayoutOptions.Center;

            var tap = new TapGestureRecognizer();
            tap.Tapped += OnTappedHandler;
            this.GestureRecognizers.Add(tap);
        }

        void OnTappedHandler(object? sender, EventArgs e)
        {
            this.Clicked?.Invoke();
        }
    }
}
