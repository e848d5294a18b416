/*
 * Draws a strip of equal-width boxes along the bottom edge, one box per page, and highlights the
 * selected page's box in the accent color. Each box sits in its own star-width column, so Children
 * and ColumnDefinitions are kept the same length. UpdatePageCount steps the count up or down one
 * box at a time, and SelectPageBox recolors the boxes.
 */
using System;
using System.Linq;
using Microsoft.Maui.Controls;
using JaldaLin;

namespace JaldaLin
{
    public class CarouselScrollActivityIndicator : Grid
    {
        public CarouselScrollActivityIndicator()
        {
            Opacity = 0;
            InputTransparent = true;
            Margin = SelmerelSizes.Spacing;
            ColumnSpacing = SelmerelSizes.Spacing;
            HeightRequest = SelmerelSizes.Spacing;
            VerticalOptions = LayoutOptions.End;
            HorizontalOptions = LayoutOptions.Fill;
            ColumnDefinitions = new ColumnDefinitionCollection();
        }

        public void AddPage()
        {
            ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            // Children.Count is read before the box is added, so with two boxes present the new
            // box lands in column 2, the column just added.
            this.Children_Add(new BoxView { BackgroundColor = SelmerelColors.DarkGrayColor }, Children.Count, 0);
        }

        public void RemovePage()
        {
            // An empty strip is left unchanged.
            if (!Children.Any()) return;
            Children.RemoveAt(Children.Count - 1);
            ColumnDefinitions.RemoveAt(ColumnDefinitions.Count - 1);
        }

        public void UpdatePageCount(int pageCount)
        {
            if (ColumnDefinitions.Count == pageCount) return;

            // For example, pageCount 2 with 5 columns gives difference -3, so RemovePage runs
            // three times.
            int difference = pageCount - this.ColumnDefinitions.Count;

            for (int i = 0; i < Math.Abs(difference); i++)
            {
                if (difference > 0)
                {
                    AddPage();
                }
                else
                {
                    RemovePage();
                }
            }
        }

        public void SelectPageBox(int page)
        {
            // An out-of-range page returns before any color changes, leaving the previous
            // highlight in place.
            if (page is < 0 || page > this.Children.Count() - 1) return;

            // Every box that is not dark gray is reset first, so only one box ends up in the
            // accent color.
            var colorlessoptions = this.Children.ToList().Where(x => ((View)x).BackgroundColor != SelmerelColors.DarkGrayColor);

            foreach (View opao in colorlessoptions)
            {
                opao.BackgroundColor = SelmerelColors.DarkGrayColor;
            }

            ((View)this.Children[page]).BackgroundColor = SelmerelColors.AccentColor;
        }
    }
}
