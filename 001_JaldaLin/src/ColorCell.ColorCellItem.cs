/*
 * Renders one color slot of a ColorCell row: a selection box, a swatch box, a name label and, for
 * favorites, an icon image, all placed into the owning grid by AddToCell. SetColor fills or hides
 * the slot, SetSelected paints the selection box, and a tap on the selection box is passed back to
 * the owning ColorCell.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class ColorCellItem
{
    public IColor Color;

    public ColorCellItem(ColorCell cell, bool isFavorites)
    {
        _cell = cell;

        // Each item writes this padding to the owning cell. The ColorCell constructor sets its own
        // Padding before it creates the items, so this value replaces it.
        var padding = SelmerelSizes.EffectRendererBorder * 1.5;
        cell.Padding = padding;

        // The selection box is the only part that takes input. The other parts are
        // InputTransparent, so taps anywhere on the slot reach it.
        _selectionBox = new BoxView { BackgroundColor = Colors.Transparent, Margin = 0 };
        var tapGesture = new TapGestureRecognizer();
        tapGesture.Tapped += TapHandler;
        _selectionBox.GestureRecognizers.Add(tapGesture);

        // Drawn above the selection box and pushed down by a top margin of Spacing, so a selected
        // slot shows the accent color only as a band of that height above the swatch.
        _backgroundBox = new BoxView { InputTransparent = true, Margin = new Thickness(0, SelmerelSizes.Spacing, 0, 0) };

        _name = new SelmerelMicroLabel
        {
            BackgroundColor = SelmerelColors.GrayColor.MultiplyAlpha(0.8f),
            HeightRequest = BoxHeight,
            InputTransparent = true,
            Padding = new Thickness(SelmerelSizes.Spacing / 2, 0),
            HorizontalTextAlignment = TextAlignment.Start,
            VerticalOptions = LayoutOptions.Fill,
            VerticalTextAlignment = TextAlignment.Center,
            MaxLines = 2,
            LineBreakMode = LineBreakMode.TailTruncation,
        };


        // Only favorites slots get the image. Elsewhere _image stays null, which AddToCell and
        // IsVisible check for.
        if (isFavorites)
        {
            var imageHeight = ImageHeight;
            _image = new Image
            {
                HeightRequest = imageHeight,
                WidthRequest = imageHeight,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(SelmerelSizes.Spacing, 0, 0, 0),
                Source = ResourceHelper.GetImageSource("ic_action_favorite2.png"),
                InputTransparent = true,
                Opacity = 0.618
            };
        }
    }

    public void AddToCell(Grid cell, int i)
    {
        cell.Children_Add(_selectionBox, i, 0);
        cell.Children_Add(_backgroundBox, i, 0);

        // Both boxes span the swatch row and the name row, while the label and image sit only in
        // row 1, the name row.
        Grid.SetRowSpan(_selectionBox, 2);
        Grid.SetRowSpan(_backgroundBox, 2);

        if (_image != null)
        {
            cell.Children_Add(_image, i, 1);
        }
        cell.Children_Add(_name, i, 1);
    }


    private static double ImageHeight => SelmerelSizes.Micro * 2;
    public static double BoxHeight => (SelmerelSizes.Spacing + SelmerelSizes.Micro) * 2;
    private readonly ColorCell _cell;
    private readonly BoxView _selectionBox;
    private readonly BoxView _backgroundBox;
    private readonly SelmerelMicroLabel _name;
    private readonly Image _image;

    /// <summary>
    /// Write-only toggle that SetColor uses to hide every part of a slot with no color, such as the
    /// trailing columns of a short last row.
    /// </summary>
    private bool IsVisible
    {
        set
        {
            _backgroundBox.IsVisible = value;
            _selectionBox.IsVisible = value;
            _name.IsVisible = value;
            if (_image != null)
            {
                _image.IsVisible = value;
            }
        }
    }

    public void SetColor(IColor color)
    {
        Color = color;
        IsVisible = Color != null;
        // Returning here keeps a null color from being read. The slot's old text and background
        // stay, but hidden.
        if (Color == null) return;

        _backgroundBox.BackgroundColor = TrueColorFactoryX.FromColorDataToColor(color.ColorData);
        _name.Text = color.Name;
    }

    public void SetSelected(bool value)
    {
        _selectionBox.BackgroundColor = value ? SelmerelColors.AccentColor : Colors.Transparent;
    }

    private void TapHandler(object sender, System.EventArgs e)
    {
        _cell.OnItemTapped(this);
    }
}
