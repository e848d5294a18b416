/*
 * Opens the radio frequency region popup and supplies a region detected from the device's
 * location. Detection runs only when the Geo dev feature is on. It asks for location permission,
 * gets a position, reverse-geocodes it and maps the country code to a region. A cancellable
 * progress popup stays open while this runs. Helpers turn a region into its localized name and its
 * frequency range text for display.
 */
using Microsoft.Maui.Devices.Sensors;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;

namespace JaldaLin;

public static class RadioFreqRegionTools
{
	public static async Task<PopupResult> ShowPopup()
	{
		var current = SelmerelPref.sp_rf_region;
		// DEFAULT_255 tells the popup that no region was detected.
		var detected = RadioFreqRegion.DEFAULT_255;

		if (AppFeatures.Dev.Geo)
		{
			var code = await DetectCountryCode();
			detected = RegionFromCountryCode(code);
		}
		
		var popup = new RadioFreqRegionPopup(current, detected);
		return await SelmerelNavigation.Current.ShowPopup(popup);
	}
	
	private static async Task<string?> DetectCountryCode()
	{
		// The same token goes to the progress popup, so its skip button cancels the location
		// lookup.
		var cts = new CancellationTokenSource();
		var progress = new SelmerelProgressPopup(cts, true, Localization.Current.todo_skip) { Message = Localization.Current.todo_detecting_region };

		// Not awaited, so detection runs while the progress popup is showing.
		_ = SelmerelNavigation.Current.ShowPopup(progress);
		
		try
		{
			var statusReqLoc = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
			
			if (statusReqLoc != PermissionStatus.Granted)
			{
				// Thrown only to reach the general catch below, which ends in a null result.
				throw new Exception("Permission not granted");
			}

			var request = new GeolocationRequest();

			if (SystemInfo.Current.DeveloperMode)
			{
				progress.Message = "DEV: GetLocationAsync...";
			}

			var loc = await Geolocation.GetLocationAsync(request, cts.Token);

			if (SystemInfo.Current.DeveloperMode)
			{
				progress.Message = "DEV: GetPlacemarksAsync...";
			}

			// Reverse geocoding is cut off after 5000 ms or when the user skips.
			var placemarks = await Geocoding.GetPlacemarksAsync(loc).WaitForTaskWithTimeout2(5000, cts.Token);
			var placemark = placemarks.FirstOrDefault();
 
			// The first placemark's country code is used, and null comes back when there are no
			// placemarks.
			return placemark?.CountryCode;
		}
		catch (OperationCanceledException)
		{
			// Task canceled.
		}
		catch (Exception)
		{
			Debugger.Break();
		}
		finally
		{
			// Runs on success, cancel and error alike, so the progress popup always closes.
			SelmerelNavigation.Current.ClosePopup(progress);
		}

		return null;
	}

	/// <summary>
	/// Stacked case labels fall through to the next return. For example, "FR" ends at EU_0 and "CA"
	/// at US_1. Null or an unlisted code gives DEFAULT_255.
	/// </summary>
	public static RadioFreqRegion RegionFromCountryCode(string? code)
	{
		switch(code)
		{

		case "AT": // Austria
		case "IT": // Italy
		case "LT": // Lithuania
		case "MT": // Malta
		case "PT": // Portugal
			
		case "BE": // Belgium
		case "EE": // Estonia
		case "DE": // Germany
		case "IE": // Ireland
		case "SE": // Sweden
			
		case "BG": // Bulgaria
		case "HR": // Croatia
		case "FR": // France
		case "GR": // Greece
		case "CY": // Cyprus
			
		case "CZ": // Czech Republic
		case "DK": // Denmark
		case "SK": // Slovakia
			
		case "FI": // Finland
		case "SI": // Slovenia
			
		case "LI": // Liechtenstein
		case "HU": // Hungary
			
		case "LU": // Luxembourg
		case "LV": // Latvia
			
		case "NL": // Netherland
		case "PL": // Poland
		case "RO": // Romania
		case "NO": // Norway
			
		case "ES": // Spain
		case "AD": // Andorra
		case "SM": // San Marino
		case "CH": // Switzerland
		case "GB": // United Kingdom
			return RadioFreqRegion.EU_0;
			
			

		case "NZ": // New Zealand
		case "AU": // Australia
		case "US": // United States
		case "CA": // Canada
			return RadioFreqRegion.US_1;

		case "SG": // Singapore
			return RadioFreqRegion.SI_11;

		case "BY": // Belarus
		case "RU": // Russian Federation
			return RadioFreqRegion.RU_13;

		case "KR": // Korea
			return RadioFreqRegion.KO_14;
		
		// Japan.
		case "JP":
			return RadioFreqRegion.JP_15;

		}
		
		return RadioFreqRegion.DEFAULT_255;
	}
	
	/// <summary>
	/// Used in the popup's alert texts.
	/// </summary>
	public static string ToUserString(this RadioFreqRegion region) => GetRegionName(region);
		
	public static string GetRegionName(RadioFreqRegion region)
	{
		// DEFAULT_255 and any unlisted value show as "--".
		return region switch
		{
			RadioFreqRegion.EU_0 => 		Localization.Current.rf_region_option_eu,
			RadioFreqRegion.US_1 => 			Localization.Current.rf_region_option_us,
			RadioFreqRegion.IS_2 => 		Localization.Current.rf_region_option_is,
			RadioFreqRegion.SI_11 => 	Localization.Current.rf_region_option_si,
			RadioFreqRegion.RU_13 => 		Localization.Current.rf_region_option_ru,
			RadioFreqRegion.KO_14 => 		Localization.Current.rf_region_option_ko,
			RadioFreqRegion.JP_15 => 		Localization.Current.rf_region_option_jp,
			_ => "--"
		};
	}

	public static string GetRegionRange(RadioFreqRegion region)
	{
		// The localized unit goes after every number. EU_0 gives "865", unit, "-870", unit.
		var mHz = Localization.Current.rf_region_mhz;
		
		return region switch
		{
			RadioFreqRegion.EU_0 => 	$"865{mHz}-870{mHz}",
			RadioFreqRegion.US_1 => 		$"915{mHz}-924{mHz}",
			RadioFreqRegion.IS_2 => 	$"915{mHz}", 
			RadioFreqRegion.SI_11 => $"868{mHz}-869{mHz}/920{mHz}-925{mHz}", 
			RadioFreqRegion.RU_13 => 	$"868.8{mHz} - 869.2{mHz}",
			RadioFreqRegion.KO_14 => 	$"920{mHz}", 
			RadioFreqRegion.JP_15 => 	$"920{mHz}",
			_ => "--"
		};
	}
}
