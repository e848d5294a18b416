/*
 * A tappable shuffle-icon view whose background is the accent color when selected and gray
 * otherwise. Padding of the border width leaves that background visible as a frame around the
 * black image. A tap runs Command with the button itself as the parameter.
 */
using System;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
	public class RandomButton : ContentView
	{
		public Command Command { get; set; }

		private bool _isSelected;
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				_isSelected = value;
				BackgroundColor = IsSelected ? SelmerelColors.AccentColor : SelmerelColors.GrayColor;
			}
		}

		public RandomButton()
		{
			Padding = SelmerelSizes.EffectEditorBorderWidth;

			var image = new Image { BackgroundColor = Colors.Black, Source = ResourceHelper.GetImageSource("ic_action_shuffle.png") };
			Content = image;

			var packTapGestureRecognizer = new TapGestureRecognizer();
			packTapGestureRecognizer.Tapped += TappedHandler;
			GestureRecognizers.Add(packTapGestureRecognizer);
		}

		private void TappedHandler(object sender, EventArgs e)
		{
			Command?.Execute(this);
		}
	}
}
