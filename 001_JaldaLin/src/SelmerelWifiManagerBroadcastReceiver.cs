using Android.Content;
using Android.Net.Wifi;
using System.Collections.Generic;

namespace JaldaLin
{
	/// <summary>
	/// Passes the Wi-Fi "scan results available" broadcast to the subscribed clients.
	/// </summary>
	[BroadcastReceiver(Enabled = true, Exported = false)]
	internal class SelmerelWifiManagerBroadcastReceiver : BroadcastReceiver
	{
		const string TAG = "Connection/SelmerelWifiManagerBroadcastReceiver";

		static SelmerelWifiManagerBroadcastReceiver _instance;
		static readonly List<IClient> _clients = new List<IClient>();

		public static void Init()
		{
			Logger.Info(TAG);

			_instance = new SelmerelWifiManagerBroadcastReceiver();
			var intentFilter = new IntentFilter();
			intentFilter.AddAction(WifiManager.ScanResultsAvailableAction);
			Android.App.Application.Context.RegisterReceiver(_instance, intentFilter);
		}

		public static void Subscribe(IClient client)
		{
			Logger.Info(TAG);

			Unsubscribe(client);

			_clients.Add(client);
		}

		public static void Unsubscribe(IClient client)
		{
			Logger.Info(TAG);

			_clients.Remove(client);
		}

		public override void OnReceive(Context context, Intent intent)
		{
			Logger.Info(TAG, $"action:{intent.Action}");

			if (intent.Action != WifiManager.ScanResultsAvailableAction)
				return;

			foreach (var c in _clients.ToArray())
			{
				c.HandleBroadcast();
			}
		}

		internal interface IClient
		{
			void HandleBroadcast();
		}
	}
}
