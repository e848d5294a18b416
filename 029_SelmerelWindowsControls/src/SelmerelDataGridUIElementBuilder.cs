/*
 * Fills a DataGridRow header with a newly built Grid. The grid holds either a hidden selection
 * image, a 1-based row number and an error icon in three columns, or the error icon alone.
 * BuildDefaultRowNumberColumn picks the layout from its flag and assigns the grid to row.Header,
 * replacing any earlier header content. Only after that does it call
 * DataGridRowExtensions.UpdateErrorIconVisibility, so that call runs against the header just
 * built.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Provides methods for constructing and customizing UI elements within an Selmerel DataGrid,
    /// including row number columns and error indicator icons, to support advanced grid UI scenarios.
    /// </summary>
    public class SelmerelDataGridUIElementBuilder
    {
        public static void BuildDefaultRowNumberColumn(bool displayRowNumbers, DataGridRow row)
        {
            if (displayRowNumbers)
            {
                BuildRowNumberAndErrorInfoColumn(row);
            }
            else
            {
                BuildErrorInfoColumn(row);
            }

            DataGridRowExtensions.UpdateErrorIconVisibility(row);
        }

        private static void BuildErrorInfoColumn(DataGridRow row)
        {
            Grid grid = new Grid();
            // A single star column lets the icon, which centers itself horizontally, sit in the
            // middle of whatever width the header gets.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var errorIconBorder = CreateErrorIcon();
            Grid.SetColumn(errorIconBorder, 0);
            grid.Children.Add(errorIconBorder);

            row.Header = grid;
        }

        private static void BuildRowNumberAndErrorInfoColumn(DataGridRow row)
        {
            Grid grid = CreateGrid();
            var image = CreateIsSelectedImage();
            Grid.SetColumn(image, 0);
            grid.Children.Add(image);

            var textBlock = CreateRowNumberTextBlock(row);
            Grid.SetColumn(textBlock, 1);
            grid.Children.Add(textBlock);

            var errorIconBorder = CreateErrorIcon();
            Grid.SetColumn(errorIconBorder, 2);
            grid.Children.Add(errorIconBorder);

            row.Header = grid;
        }

        private static Grid CreateGrid()
        {
            Grid grid = new Grid();
            // Column 0 is fixed at 10 pixels for the selection image, column 1 grows with the
            // number's digit count, and column 2 takes the remaining width for the error icon.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            return grid;
        }

        private static Image CreateIsSelectedImage()
        {
            return new Image
            {
                Width = 10,
                Height = 10,
                Margin = new Thickness(2, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                Visibility = Visibility.Hidden
            };
        }

        private static TextBlock CreateRowNumberTextBlock(DataGridRow row)
        {
            return new TextBlock
            {
                Text = (row.GetIndex() + 1).ToString(),
                Margin = new Thickness(3, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
        }

        private static Border CreateErrorIcon()
        {
            var errorTextBlock = new TextBlock
            {
                Text = "x",
                FontSize = 10,
                FontWeight = FontWeights.Bold,
                Foreground = Brushes.White,
                TextAlignment = TextAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            var errorBorder = new Border
            {
                Background = Brushes.Red,
                Width = 12,
                Height = 12,
                CornerRadius = new CornerRadius(6),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Child = errorTextBlock,
                Padding = new Thickness(0, 0, 0, 3),
                Margin = new Thickness(3, 0, 0, 0)
            };

            return errorBorder;
        }
    }
}
