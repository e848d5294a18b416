/*
 * Shows the favorite colors from DataService in a favorites-style ColorCollectionView. When there
 * are none, it shows a centered icon with a localized hint instead. The constructor and Update
 * both rebuild the content from scratch, so each Update creates a new collection view and drops
 * the previous one along with its highlight state.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class ColorFavoritesSheet : ContentView, IEditableSheet, IColorSelectorSheet
{
    private readonly IColorSelector _colorSelector;
    private ColorCollectionView _collectionView;

    public ColorFavoritesSheet(IColorSelector colorSelector)
    {
        _colorSelector = colorSelector;
        LoadColors();
    }

    public void Update()
    {
        LoadColors();
    }

    private void LoadColors()
    {

        IEnumerable<IColor> colors = DataService.Instance.GetFavoriteColors();
        // The favorites sequence is enumerated here for the emptiness check and again inside
        // LoadColors to build the rows.
        if (colors.Any())
        {
            // Passing true gives each slot the favorites image.
            _collectionView = new ColorCollectionView(_colorSelector, true);
            _collectionView.LoadColors(colors);
            Content = _collectionView;
        }
        else
        {
            var layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };

            var image = new SelmerelImage
            {
                HeightRequest = SelmerelSizes.StandardHeight,
                WidthRequest = SelmerelSizes.StandardHeight,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = ResourceHelper.GetImageSource("ic_action_favorite_add3.png")
            };
            var text = new SelmerelLabel
            {
                Text = Localization.Current.color_toaddacolor,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Colors.Transparent
            };

            layout.Children.Add(image);
            layout.Children.Add(text);

            Content = layout;
        }
    }

    public void UpdateCurrentColor()
    {
    }
}
