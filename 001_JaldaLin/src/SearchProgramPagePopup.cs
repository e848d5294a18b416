/*
 * A "Jump To" popup that lists every stored program page by name and filters the list as the user
 * types. LoadData fills _pages once during construction. Each text change is throttled, and Search
 * then replaces the list source with the matching pages. Tapping a row stores that page's Position
 * as the current programs page, notifies the ProgramsTab and closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class SearchProgramPagePopup : EntryPopup
{
    readonly SelmerelEntry _searchEntry;

    readonly ListView _listView;

    CancellationTokenSource _cts;

    readonly List<ITileGridPage> _pages;

    public SearchProgramPagePopup()
    {
        Title = "Jump To";
        _cts = new CancellationTokenSource();
        _pages = new List<ITileGridPage>();
        LoadData();

        // One recognizer is shared by every row label the template creates. The sender identifies
        // which label was tapped, and that label's BindingContext is its row's page.
        var tap = new TapGestureRecognizer();
        tap.Tapped += OnViewTappedHandler;

        var template = new DataTemplate(() =>
        {
            var label = new SelmerelLabel
            {
                GestureRecognizers = { tap },
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            label.SetBinding(Label.TextProperty, "Name");
            return new ViewCell { AutomationId = "program_search_item", View = label };
        });

        // RecycleElement reuses row cells, and each row binds only Name.
        _listView = new ListView(ListViewCachingStrategy.RecycleElement)
        {
            HasUnevenRows = false,
            RowHeight = (int)SelmerelSizes.StandardHeight,
            BackgroundColor = Colors.Transparent,
            SeparatorColor = Colors.Transparent,
            ItemTemplate = template,
            ItemsSource = _pages,
            SeparatorVisibility = SeparatorVisibility.None,
            Margin = 5,
        };

        var grid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 0,
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = SelmerelSizes.StandardHeight },
                new RowDefinition { Height = SelmerelSizes.StandardHeight * 5 },
            }
        };

        _searchEntry = this.AddEntry(new SelmerelEntry());
        _searchEntry.TextChanged += SearchTextChanged;

        grid.Children_Add(_searchEntry, 0, 0);
        grid.Children_Add(_listView, 0, 1);

        this.AddCancelButton(this.CancelHandler);

        this.Content = grid;
    }

    void CancelHandler(object? sender, EventArgs e)
    {
        SelmerelNavigation.Current.ClosePopup(this);
    }

    void OnViewTappedHandler(object? sender, EventArgs e)
    {
        if (sender is SelmerelLabel label)
        {
            if (label.BindingContext is ITileGridPage p)
            {
                SelmerelPref.programs_current_page = p.Position;
                (SelmerelNavigation.Current.FindFirst<ProgramsTab>() as INavigationDataElement)?.OnMessage();
            }
        }

        // The popup closes even when the sender or its binding context is not a page, so any tap
        // on a row dismisses it.
        SelmerelNavigation.Current.ClosePopup(this);
    }

    void LoadData()
    {
        // Loads pages 0 through programs_page_count - 1. Indices with no stored page are skipped,
        // so the list can be shorter than the count.
        for (var i = 0; i < SelmerelPref.programs_page_count; i++)
        {
            var page = DataService.Instance.GetProgramPage(i);
            if (page == null)
            {
                System.Diagnostics.Debugger.Break();
                continue;
            }

            _pages.Add(page);
        }
    }

    void SearchTextChanged(object? sender, TextChangedEventArgs e)
    {
        // Text changes go through Throttling.Run with a 500 delay and the shared token source,
        // rather than starting a search on every keystroke.
        Throttling.Run(500, ref _cts, Search);
    }

    void Search()
    {
        var list = this.SearchPages(_searchEntry.Text);
        _listView.ItemsSource = list;
    }

    IEnumerable<ITileGridPage> SearchPages(string query)
    {
        IEnumerable<ITileGridPage> list;
        // A blank or whitespace query returns a copy of all pages. Otherwise the filter is a
        // case-insensitive substring match on Name, so "red" matches both "Deep Red" and "REDS".
        if (string.IsNullOrWhiteSpace(query))
        {
            list = _pages.ToList();
        }
        else
        {
            list = _pages.Where(x => x.Name.IndexOf(query, System.StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        return list;
    }
}
