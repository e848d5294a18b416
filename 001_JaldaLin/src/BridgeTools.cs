/*
 * Prompts for a bridge's app pairing PIN, repeating until the answer is valid or the prompt is
 * dismissed (null).
 */
#nullable enable
using System.Threading.Tasks;

namespace JaldaLin
{
	public static class BridgeTools
	{
		public static async Task<string?> DisplaySelmerelBoxAppPairingPinPrompt(string? bridgeName)
		{
			string? result;

			while (true)
			{
				var serial = bridgeName ?? "SelmerelBox";
				var desc = "Enter " + serial + " App pairing PIN";
				var hint = (string?)null;

				if (bridgeName != null)
					hint = BridgePin.GenerateBluetooth(bridgeName);

				result = await SelmerelNavigation.Current.DisplayPromptAsync(Localization.Current.general_jaldalin, desc, hint);

				if (result == null)
					return null;

				// Requires exactly six characters that parse as an int; the value is then
				// reformatted zero-padded to six digits.
				var ok = (result.Length == 6);
				var pin = 0;

				if (ok)
					ok = int.TryParse(result, out pin);

				if (ok)
				{
					result = $"{pin:000000}";
					break;
				}

				await SelmerelNavigation.Current.DisplayAlert("Wrong pairing PIN format.");
			}

			return result;
		}
	}
}
