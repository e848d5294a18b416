/*
 * Helpers for a bridge's context popup. They choose the unpair button's label, ask twice before
 * sending a reboot command, and collect the bridge's identifiers, addresses, PINs, state and keys
 * into a name-to-value table for display.
 */
#nullable enable
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaldaLin
{
	public static class BridgeContextPopupTools
	{
		public static string GetUnpairButtonText(Bridge bridge)
		{
			// Starts with the plain delete label. The unbond-and-delete label replaces it only
			// when the bridge can use Bluetooth, the admin reports unpair support, and the bridge
			// isn't simulated.
			var unpairButtonText = Localization.Current.sidebar_btb_floating_menu_delete;

			if ((bridge.CanBluetooth() && BridgeService.Current.Admin.IsUnpairSupported()) && !bridge.Simulation)
				unpairButtonText = Localization.Current.sidebar_btb_floating_menu_unbond_and_delete;

			return unpairButtonText;
		}
		
		public static async Task Reset()
		{
			var ok = await SelmerelNavigation.Current.CreateAlert()
					.SetMessage("WARNING CONNECTIONS WILL BE DELETED. YOU NEED TO RECONNECT TO YOUR BOX AFTER DOING THE RESET.")
					.DisplayConfirmationOkCancel();

			if (!ok)
				return;

			var ok2 = await SelmerelNavigation.Current.CreateAlert()
					.SetMessage(Localization.Current.general_confirmation)
					.DisplayConfirmationOkCancel();

			if (!ok2)
				return;

			// Reached only when both prompts are confirmed; cancelling either one returns with
			// nothing sent.
			CoreService.Current.SendRebootCommand();
		}

		public static Dictionary<string, object?> GetDevInfo(Bridge bridge)
		{
			return new Dictionary<string, object?>
			{
				{ "Id", bridge.Identifier },
				{ "Bluetooth address", bridge.BluetoothAddress },
				{ "Network address", bridge.NetworkAddress },
				{ "State", $"{bridge.Runtime.State}" },
				{ "BT PIN", BridgePin.GenerateBluetooth(bridge.Name) },
				{ "WIFI PIN", BridgePin.GenerateWifi(bridge.Name) },
				{ "CanBluetooth()", bridge.CanBluetooth() },
				{ "CanWifi()", bridge.CanWifi() },
				{ "ProdKey", bridge.Runtime.ProdKey },
				{ "Revision", bridge.Revision },
				{ "APP_KEY", Wifi.APP_KEY },
				{ "API_KEY", bridge.ApiKey }
			};
		}
	}
}
