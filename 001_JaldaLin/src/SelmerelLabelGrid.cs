/*
 * Grid holding one label that is stretched to the grid's size. The label starts at 10 by 10 and is
 * resized to each layout allocation with a nonzero width, so its text lays out within the space
 * the grid gets.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class SelmerelLabelGrid : Grid
    {
        private readonly SelmerelLabel _label;

        public SelmerelLabelGrid()
        {
            this.HorizontalOptions = LayoutOptions.Fill;
            this.VerticalOptions = LayoutOptions.Fill;
            _label = new SelmerelLabel
            {
                WidthRequest = 10,
                HeightRequest = 10
            };

            this.Children.Add(_label);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Allocations with zero width are skipped, and the label keeps its previous size.
            if (width > 0) 
            {
                _label.WidthRequest = width;
                _label.HeightRequest = height;
            }
        }

        public string LabelText 
        {
            get => _label.Text;
            set => _label.Text = value;
        }
    }
}
