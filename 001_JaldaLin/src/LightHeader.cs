/*
 * A dark gray header grid pinned to the top of its container. It gets the given number of
 * equal-width star columns and standard-height rows, with column spacing but no row spacing.
 */
using Microsoft.Maui.Controls.Shapes;

namespace JaldaLin
{
	public class LightHeader: Grid
	{
		public LightHeader(int rows, int columns)
		{
			BackgroundColor = SelmerelColors.DarkGrayColor;
			VerticalOptions = LayoutOptions.Start;
			HorizontalOptions = LayoutOptions.Fill;
			ColumnSpacing = SelmerelSizes.Spacing;
			RowSpacing = 0;
			
			for(int i = 0; i < columns; i++)
			{
				ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1d, GridUnitType.Star) });
			}
			for(int i = 0; i < rows; i++)
			{
				RowDefinitions.Add(new RowDefinition() { Height = SelmerelSizes.StandardHeight });
			}
		}
	}
}
