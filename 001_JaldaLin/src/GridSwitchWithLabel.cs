/*
 * Lays out a text label and a toggle switch in one standard-height row: the label stretches in the
 * star column and the switch keeps its natural width at the right, with spacing-wide empty columns
 * at both outer edges.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
	public class GridSwitchWithLabel : Grid
	{
		public SelmerelLabel Label { get; }
		public SelmerelSwitch Switch { get; }

        public GridSwitchWithLabel(string text, bool toggled = false) : base()
		{
            HeightRequest = SelmerelSizes.StandardHeight;
			ColumnDefinitions.Add(new ColumnDefinition(){ Width = SelmerelSizes.Spacing});
			ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
			ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition() { Width = SelmerelSizes.Spacing });

			Label = new SelmerelLabel { Text = text, VerticalTextAlignment = TextAlignment.Center };
			Switch = new SelmerelSwitch{ IsToggled = toggled };

            this.Children_Add(Label, 1, 0);
			this.Children_Add(Switch, 2, 0);
		}
	}
}
