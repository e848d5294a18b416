/*
 * Lets the user pick a color from one of several indexed lists. A gel-type button and a search
 * entry sit in the top row above a full-width ColorCollectionView. Changing the gel type, typing a
 * search and calling Sort all lead into LoadColors, which orders, filters and reloads the
 * collection from the currently selected list.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Linq;

namespace JaldaLin;

public class ColorIndexSheet : Grid, ISortableSheet, IColorSelectorSheet
{
    /// <summary>
    /// Index into _indexedColors, set only by SelectGelTypeIndex.
    /// </summary>
    private int _selectedGelTypeIndex;
    private readonly IReadOnlyList<IndexedColorList> _indexedColors;
    private readonly IColorSelector _colorSelector;

    private readonly SelmerelButton _gelTypeButton;
    private readonly SelmerelEntry _search;
    private readonly ColorCollectionView _collectionView;

    public IColor LastSelectedColor => _colorSelector.SelectedColor;
    /// <summary>
    /// When false, colors are ordered by IndexNum; when true, by IndexColor. Sort flips it.
    /// </summary>
    public bool IsSorted { get; private set; }

    public ColorIndexSheet(IColorSelector colorSelector, IReadOnlyList<IndexedColorList> indexedColors)
    {
        _indexedColors = indexedColors;
        _colorSelector = colorSelector;

        BackgroundColor = Colors.Transparent;

        RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition {Height = SelmerelSizes.StandardHeight},
            new RowDefinition {Height = GridLength.Star}
        };

        ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition{Width = GridLength.Star},
            new ColumnDefinition{Width = GridLength.Star}
        };

        _gelTypeButton = new SelmerelButton(false)
        {
            Command = new Command(GelTypeButtonHandler),
            Text = "..."
        };

        _search = new SelmerelEntry();
        _search.TextChanged += SearchTextChangedHandler;

        // _search and _collectionView must exist before SelectGelTypeIndex runs, because
        // LoadColors reads the entry text and fills the collection. Selecting index 0 also
        // requires at least one indexed list.
        _collectionView = new ColorCollectionView(colorSelector, false);

        SelectGelTypeIndex(0);

        this.Children_Add(_gelTypeButton, 0, 0);
        this.Children_Add(_search, 1, 0);
        this.Children_Add(_collectionView, 0, 1);

        Grid.SetColumnSpan(_collectionView, 2);

    }

    private void SearchTextChangedHandler(object sender, TextChangedEventArgs e)
    {
        LoadColors();
    }

    private void GelTypeButtonHandler()
    {
        var layout = new StackLayout();
        var popup = new SelmerelPopup
        {
            Title = Localization.Current.color_choose_gel_type
        };
        for (var i = 0; i < _indexedColors.Count; i++)
        {
            var list = _indexedColors[i];
            var button = new SelmerelButton(false)
            {
                Text = list.Name,
                Tag = i
            };
            button.Clicked += (sender, e) =>
            {
                // The index travels in Tag instead of a captured loop variable. A lambda closing
                // over the for-loop i would see its final value, _indexedColors.Count.
                var index = (int)((SelmerelButton)sender).Tag;
                SelectGelTypeIndex(index);
                SelmerelNavigation.Current.ClosePopup(popup);
            };
            layout.Children.Add(button);
        }
        popup.Content = layout;
        SelmerelNavigation.Current.ShowPopup(popup);
    }

    private void SelectGelTypeIndex(int index)
    {
        _selectedGelTypeIndex = index;
        _gelTypeButton.Text = _indexedColors[_selectedGelTypeIndex].Name;
        LoadColors();
    }

    private void LoadColors()
    {
        // Ordering happens before filtering, so with IsSorted false the matches keep their
        // IndexNum order.
        IEnumerable<IColor> items = _indexedColors[_selectedGelTypeIndex].Colors.OrderBy(x => IsSorted ? x.IndexColor : x.IndexNum);
        string search = _search.Text;
        if (!string.IsNullOrEmpty(search))
        {
            search = search.ToLower();
            // Case-insensitive substring match: typing "Blue" finds a color named "Light blue".
            items = items.Where(c => c.Name.ToLower().Contains(search));
        }
        // Materializes the ordered, filtered sequence once before it is chunked into rows.
        items = items.ToList();
        _collectionView.LoadColors(items);
    }

    public void Sort()
    {
        IsSorted = !IsSorted;
        LoadColors();
    }

    public void UpdateCurrentColor()
    {
    }
}
