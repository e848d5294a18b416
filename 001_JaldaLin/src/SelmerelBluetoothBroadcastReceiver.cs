/*
 * Registers one receiver with the application context for Bluetooth device discovery, discovery
 * start and finish, adapter state, bond state and ACL disconnect broadcasts, and passes each
 * broadcast on to subscribed clients. Nothing arrives until Init has run. Subscribe and
 * Unsubscribe edit a static client list shared by every caller. OnReceive reads the adapter state,
 * device and RSSI extras, filling in defaults where they are absent, and hands the same values to
 * each client's HandleBroadcast.
 */
using Android.Bluetooth;
using Android.Content;
using Android.Runtime;
using System.Collections.Generic;

namespace JaldaLin
{
	[BroadcastReceiver(Enabled = true, Exported = false)]
	internal class SelmerelBluetoothBroadcastReceiver : BroadcastReceiver
	{
		const string TAG = "Connection/SelmerelBluetoothBroadcastReceiver";

		/// <summary>
		/// Holds the receiver that Init registers; each Init call replaces this reference with a
		/// new instance.
		/// </summary>
		static SelmerelBluetoothBroadcastReceiver _instance;
		static readonly List<IClient> _clients;

		public static void Init()
		{
			Logger.Info(TAG);

			_instance = new SelmerelBluetoothBroadcastReceiver();
			var intentFilter = new IntentFilter();
			intentFilter.AddAction(BluetoothDevice.ActionFound);
			intentFilter.AddAction(BluetoothAdapter.ActionDiscoveryFinished);
			intentFilter.AddAction(BluetoothAdapter.ActionDiscoveryStarted);
			intentFilter.AddAction(BluetoothAdapter.ActionStateChanged);
			intentFilter.AddAction(BluetoothDevice.ActionBondStateChanged);
			intentFilter.AddAction(BluetoothDevice.ActionAclDisconnected);
			Android.App.Application.Context.RegisterReceiver(_instance, intentFilter);
		}

		static SelmerelBluetoothBroadcastReceiver()
		{
			_clients = new List<IClient>();
		}

		public static void Subscribe(IClient client)
		{
			Logger.Info(TAG);

			// Removing the client first keeps it from being listed twice, so a repeated Subscribe
			// does not cause duplicate deliveries.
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
			Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");

			var action = intent.Action;
			// int.MinValue marks broadcasts that carry no adapter state, such as ActionFound; a
			// missing RSSI likewise reads as 0.
			var state = intent.GetIntExtra(BluetoothAdapter.ExtraState, int.MinValue);
			var device = intent.GetParcelableExtra(BluetoothDevice.ExtraDevice) as BluetoothDevice;
			var rssi = intent.GetShortExtra(BluetoothDevice.ExtraRssi, 0);

			// ToArray takes a snapshot, so a client that subscribes or unsubscribes inside
			// HandleBroadcast does not disturb the loop.
			foreach (var c in _clients.ToArray())
			{
				c.HandleBroadcast(action, state, device, rssi);
			}

			Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
		}

		internal interface IClient
		{
			void HandleBroadcast(string action, int state, BluetoothDevice device, short rssi);
		}
	}
}
