/*
 * List of rename rows with a fixed standard-height row, no separators and no selection, each row
 * built as a LightChangeNameItemView.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    public class LightChangeNameListView : ListView
    {
        public LightChangeNameListView()
        {
            HasUnevenRows = false;
            RowHeight = (int)SelmerelSizes.StandardHeight;
            BackgroundColor = Colors.Transparent;
            SeparatorColor = Colors.Transparent;
            SeparatorVisibility = SeparatorVisibility.None;
            SelectionMode = ListViewSelectionMode.None;
            Margin = new Thickness(5, 0, 5, 5);
            ItemTemplate = new DataTemplate(() =>
            {
                return new ViewCell
                {
                    View = new LightChangeNameItemView(),
                    IsEnabled = false
                };
            });
        }
    }
}
