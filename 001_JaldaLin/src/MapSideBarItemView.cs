/*
 * Builds one side-bar tile as a 2×2 grid of square cells whose side is the standard height: the
 * target icon sits top-left, the program icon top-right, the title spans the bottom row, and a
 * half-transparent black overlay covers all four cells while the item is used. Every child binds
 * by property name to a MapSideBarItemViewModel expected as the BindingContext, so the view holds
 * no state of its own.
 */
using Microsoft.Maui;

namespace JaldaLin;

public class MapSideBarItemView : Grid
{
    public MapSideBarItemView()
    {
        InputTransparent           = false;
        HorizontalOptions          = LayoutOptions.Start;
        VerticalOptions            = LayoutOptions.Start;
        // Vertical margin only: Thickness(0, Spacing) leaves the sides flush and spaces tiles
        // apart above and below.
        Margin = new Thickness(0, SelmerelSizes.Spacing);

        // Both columns and the first row use this size, so the top row is two squares of equal
        // size.
        var tileSize = SelmerelSizes.StandardHeight;

        RowDefinitions = new()
        {
            new RowDefinition { Height = tileSize},
            new RowDefinition { Height = GridLength.Auto }
        };

        ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition { Width = tileSize},
            new ColumnDefinition { Width = tileSize }
        };
        ColumnSpacing = 0;
        RowSpacing    = 0;

        // The icon ignores input so taps reach the tile itself.
        var icon = new SkiaTargetIconBindable
                   {
                       InputTransparent = true,
                       IsFillFrame      = true
                   }.Bind(SkiaTargetIconBindable.TargetProperty, nameof(MapSideBarItemViewModel.Target))
                    .Bind(SkiaTargetIconBindable.IsSelectedProperty, nameof(MapSideBarItemViewModel.IsSelected));

        var title = new SelmerelLabel
                    {
                        Padding              = new Thickness(SelmerelSizes.Spacing, 0),
                        HorizontalOptions    = LayoutOptions.Center,
                        VerticalOptions      = LayoutOptions.Center,
                        LineBreakMode        = LineBreakMode.WordWrap,
                        MaxLines             = 2,
                    }.Bind(Label.TextProperty, nameof(MapSideBarItemViewModel.Title));

        var programView = new ProgramIconView()
                          .Bind(ProgramIconView.ProgramProperty, nameof(MapSideBarItemViewModel.Program));

        var usedOverlay = new BoxView { BackgroundColor = Colors.Black.WithAlpha(0.5f) }
           .Bind(IsVisibleProperty, nameof(MapSideBarItemViewModel.IsUsed));

        this.Children_Add(icon, 0, 0);
        this.Children_Add(programView, 1, 0);
        this.Children_Add(title, 0, 1); Grid.SetColumnSpan(title, 2);
        // The overlay is added last, so it draws above the icon, program and title in every cell
        // it spans.
        this.Children_Add(usedOverlay, 0, 0); Grid.SetColumnSpan(usedOverlay, 2); Grid.SetRowSpan(usedOverlay, 2);

        BackgroundColor = SelmerelColors.DefaultBackgroundColor;
    }

}
