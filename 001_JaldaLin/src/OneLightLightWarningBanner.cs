/*
 * Builds a dark gray warning strip as a grid, with a fixed-width first column holding a warning
 * icon and a second column holding bold, centered, truncated text set through the write-only Text
 * property. An optional action passed to the constructor runs when the strip is tapped.
 */
using Microsoft.Maui.Layouts;

namespace JaldaLin
{
    public class OneLightLightWarningBanner : Grid
    {      
        readonly Label _label;
        public string Text { set { _label.Text = value; } }

        public OneLightLightWarningBanner(Action clicked)
		{
            BackgroundColor = SelmerelColors.DarkGrayColor;
            HeightRequest = SelmerelSizes.StandardHeight;
            Padding = new Thickness(SelmerelSizes.Spacing, 0, SelmerelSizes.Spacing, 0);

            ColumnDefinitions.Add(new ColumnDefinition { Width = SelmerelSizes.StandardHeight });

            // With a null action no touch effect is attached, so the banner ignores taps.
            if (clicked != null)
            {
                var touchEffect = new TouchEffect();
                touchEffect.Clicked += clicked;
                Effects.Add(touchEffect);
            }

			Image sleepModeImage = new()
            {
                Source = ResourceHelper.GetImageSource("icon_warning.png"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 30,
                HeightRequest = 30
            };
            Children.Add(sleepModeImage);

			// Making the label input-transparent lets taps on the text reach the grid's touch
			// effect.
			_label = new SelmerelMicroLabel()
			{
                InputTransparent = true,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            ViewExtensions.Children_Add(this, _label, 1, 0);
		}
	}
}
