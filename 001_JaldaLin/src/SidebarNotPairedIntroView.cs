/*
 * Tappable hint shown when no bridge is paired: a single-cell gray grid holding a white label with
 * red text, whose 1-unit margin lets the gray show as a thin frame. Tapping the label pushes a new
 * ManageBridgesPage.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
	public class SidebarNotPairedIntroView : Grid
	{
		public SidebarNotPairedIntroView()
		{
			BackgroundColor = SelmerelColors.GrayColor;

			ColumnDefinitions = new ColumnDefinitionCollection()
			{
				new ColumnDefinition() { Width = GridLength.Star }
			};

			RowDefinitions = new RowDefinitionCollection()
			{
				new RowDefinition() { Height = GridLength.Star }
			};

			var label = new SelmerelLabel
			{
				Margin = 1,
				TextColor = Colors.Red,
				BackgroundColor = Colors.White,
				Text = Localization.Current.sidebar_no_btb_paired_button_text,
				HorizontalTextAlignment = TextAlignment.Center
			};

			Children.Add(label);
			Grid.SetRow(label, 0);
			Grid.SetColumn(label, 0);

			// events

			var tgr = new TapGestureRecognizer();
			// The recognizer sits on the label, so the 1-unit gray border around it does not react
			// to taps.
			tgr.Tapped += ClickedHandler;
			label.GestureRecognizers.Add(tgr);
		}

		private void ClickedHandler(object sender, EventArgs e)
		{
			var page = new ManageBridgesPage();
			SelmerelNavigation.Current.PushAsync(page);
		}
	}
}
