/*
 * Shows an alert about a light's LED temperature, judged against the limit for its product id. The
 * limit is shown in both Celsius and Fahrenheit.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
	public static class LightsUI
	{
		public static void ShowLightTemperatureAlert(ILight light)
		{
			int temperatureLimit = TemperatureIndicator.GetTemperatureLimit(light.ProdId);
			// This uses integer math, so a 70 limit gives 70*9 = 630, then /5 = 126, then +32 =
			// 158.
			int fahrenheitTemperature = temperatureLimit * 9 / 5 + 32;
			var alertMessage = string.Empty;
			
			// Strictly above the limit the message says the light is throttling; at or below the
			// limit it says the light is approaching it.
			if (light.LedTemperature > temperatureLimit)
			{
				alertMessage = $"Your light is throttling to prevent overheating.\n" +
				               $"Cool it down below {temperatureLimit}°C / {fahrenheitTemperature}°F to restore its full brightness.";
			}
			else
			{
				alertMessage = $"Your light is approaching the temperature limit of {temperatureLimit}°C / {fahrenheitTemperature}°F. \n" +
				               "If reached, it will throttle down to prevent overheating.";
			}
			alertMessage += "\nYou may safely continue using your light!";
			SelmerelNavigation.Current.DisplayAlert(alertMessage);
		}
	}
}
