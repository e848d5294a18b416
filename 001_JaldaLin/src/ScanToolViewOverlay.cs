/*
 * Three-row grid whose middle row is one unit high and holds a red line. The two star rows share
 * the leftover height equally, which centers the line vertically as an aiming guide over the
 * scanner.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    public class ScanToolViewOverlay : Grid
    {
        public ScanToolViewOverlay()
        {
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = 1 },
                new RowDefinition { Height = GridLength.Star }
            };

            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star }
            };

            var centerLine = new BoxView()
            {
                Color = Colors.Red,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
            };

            Children.Add(centerLine);

            // Row 1 is the fixed-height middle row.
            Grid.SetRow(centerLine, 1);
        }
    }
}
