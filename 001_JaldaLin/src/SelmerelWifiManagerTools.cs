/*
 * Scans for Wi-Fi SSIDs, reports the current SSID, and connects to or disconnects from a network,
 * using a different path depending on the Android API level. StartScan subscribes this instance to
 * the Wi-Fi broadcast receiver, then awaits a TaskCompletionSource that HandleBroadcast completes
 * with the SSIDs from the scan. On API 29 and later, Connect requests the network through a
 * specifier and binds the process to it once the callback reports it available. That callback is
 * kept in a static field so Disconnect can unbind and unregister it. Below API 29, Connect edits
 * the configured networks through WifiManager and checks the SSID after a fixed delay.
 */
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Dispatching;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin
{

	// https://code.tutsplus.com/absolute-beginners-wi-fi-manager--cms-22453t

	internal class SelmerelWifiManagerTools : SelmerelWifiManagerBroadcastReceiver.IClient
	{
		const string TAG = "Connection/SelmerelWifiManagerTools";

		/// <summary>
		/// These properties fetch the system service again on every access instead of caching it.
		/// </summary>
		static ConnectivityManager ManagerConnectivity => (ConnectivityManager) Android.App.Application.Context.GetSystemService(Android.App.Application.ConnectivityService);
		static WifiManager ManagerWifi => (WifiManager) Android.App.Application.Context.GetSystemService(Android.App.Application.WifiService);

		/// <summary>
		/// Shared by all calls: Connect on API 29 and later replaces it, and Disconnect unregisters
		/// and clears it.
		/// </summary>
		static WifiCallback _wifiCallback;

		/// <summary>
		/// Belongs to one instance, so a second StartScan on the same instance replaces the pending
		/// source.
		/// </summary>
		TaskCompletionSource<List<string>> _tcs;

		public SelmerelWifiManagerTools()
		{
			Logger.Info(TAG);
		}

		public async Task<IEnumerable<string>> StartScan(CancellationToken token)
		{
			Logger.Info(TAG);

			try
			{
				// prepare

				SelmerelWifiManagerBroadcastReceiver.Subscribe(this);

				_tcs = new TaskCompletionSource<List<string>>();

				// When the token is cancelled, this completes the scan with null, and StartScan
				// returns that null.
				token.RegisterForCancellation(() =>
				{
					_tcs?.TrySetResult(null);
				});

				// check permissions

				var location = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
				// Location permission is only checked here, never requested, so a missing grant
				// ends the scan with null.
				if (location != PermissionStatus.Granted)
					return null;

				var network = await Permissions.RequestAsync<Permissions.NetworkState>();
				if (network != PermissionStatus.Granted)
					return null;

				// start scanning

				var scanStarted = ManagerWifi.StartScan();
				// WifiManager.StartScan can return false, and in that case no results broadcast is
				// awaited.
				if (!scanStarted)
					return null;

				// process the result

				return await _tcs.Task;
			}
			catch (Exception e)
			{
				Logger.Error(TAG, e);
			}
			finally
			{
				// cleanup

				_tcs = null;
				// Because it sits in finally, this unsubscribe runs on every exit, including early
				// null returns and exceptions.
				SelmerelWifiManagerBroadcastReceiver.Unsubscribe(this);
			}

			// Reached only after an exception has been logged.
			return null;
		}

		void SelmerelWifiManagerBroadcastReceiver.IClient.HandleBroadcast()
		{
			// Only the first completion counts, and _tcs is null once cleanup has run, so results
			// that arrive after cancellation or cleanup are dropped.
			_tcs?.TrySetResult(ManagerWifi.ScanResults.Select(scan => scan.Ssid).ToList());
		}

		public static Task<string> GetCurrentNetwork()
		{
			Logger.Info(TAG);

			// On API 31 and later, the SSID is read only when the active network uses Wi-Fi
			// transport, and null is returned otherwise. Earlier versions read it from WifiManager
			// directly.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.S)
			{
				var cm = (ConnectivityManager) Android.App.Application.Context.GetSystemService(Android.App.Application.ConnectivityService);
				var network = cm?.ActiveNetwork;
				if (network is not null)
				{
					var capabilities = cm.GetNetworkCapabilities(network);
					if (capabilities is not null && capabilities.HasTransport(TransportType.Wifi))
					{
						return Task.FromResult(GetSSIDFromWifiService());
					}
				}
			}
			else
			{
				return Task.FromResult(GetSSIDFromWifiService());
			}

			return Task.FromResult<string>(null);
		}

		static string GetSSIDFromWifiService()
		{
			var wifiManager = (WifiManager)Android.App.Application.Context.GetSystemService(Android.App.Application.WifiService);
			var connectionInfo = wifiManager?.ConnectionInfo;
			if (connectionInfo is null)
				return null;

			// Connect compares this value against the requested name wrapped in double quotes.
			return connectionInfo.SSID;
		}

		public static async Task<bool> Connect(string ssid, string password, CancellationToken token)
		{
			Logger.Info(TAG);

			var tcs = new TaskCompletionSource<bool>();

			token.RegisterForCancellation(() =>
			{
				tcs.TrySetResult(false);
			});

			// API 29 (Q) decides between the NetworkRequest path and the WifiConfiguration path.
			var android_api_29 = Build.VERSION.SdkInt >= BuildVersionCodes.Q;
			Logger.Info(TAG, $"android_api_29:{android_api_29}");

			if (android_api_29)
			{
				// https://developer.android.com/reference/android/net/wifi/WifiNetworkSpecifier.Builder#setSsid(java.lang.String)
				var specifier = new WifiNetworkSpecifier.Builder()
					.SetSsid(ssid)
					.SetWpa2Passphrase(password)
					.Build();

				// Removing the Internet capability lets the request match a network that offers no
				// internet access.
				var request = new NetworkRequest.Builder()
					.AddTransportType(TransportType.Wifi)
					.RemoveCapability(NetCapability.Internet)
					.SetNetworkSpecifier(specifier)
					.Build();

				// connect to new network

				_wifiCallback = new WifiCallback();

				_wifiCallback.Available += (network) =>
				{
					// BindProcessToNetwork sends this process's traffic over the new network, and
					// its boolean result becomes Connect's result.
					var processBound = ManagerConnectivity.BindProcessToNetwork(network);
					tcs.TrySetResult(processBound);
				};

				_wifiCallback.Unavailable += () =>
				{
					tcs.TrySetResult(false);
				};

				// The request stays registered with _wifiCallback until Disconnect unregisters it.
				ManagerConnectivity.RequestNetwork(request, _wifiCallback);
			}
			else
			{
				// disconnect from current network

				var ssidCurrent = ManagerWifi.ConnectionInfo?.SSID;
				// ConnectionInfo reports SSIDs inside double quotes, so for ssid Box1 the value
				// compared here is "Box1" with the quotes included.
				var ssidNew = "\"" + ssid + "\"";
				if (ssidCurrent != ssidNew)
				{
					var disconnected = ManagerWifi.Disconnect();
					if (!disconnected)
					{
						System.Diagnostics.Debugger.Break();
						Logger.Info(TAG, "Cannot disconnect from current network");
						// TrySetResult keeps only the first value, so after a failure here the
						// later steps still run but Connect returns false.
						tcs.TrySetResult(false);
					}
				}

				// get configured networks

				var networks = ManagerWifi.ConfiguredNetworks;
				var netId = -1;

				foreach (var network in networks)
				{
					var ssidNetwork = network.Ssid;
					// Every saved network whose SSID contains SelmerelBox is removed before the
					// new configuration is added.
					if (ssidNetwork.Contains("SelmerelBox"))
					{
						var removed = ManagerWifi.RemoveNetwork(network.NetworkId);
						Logger.Info(TAG, $"remove state: {removed} for ssid: {ssidNetwork}");
					}
				}

				// create a new network

				var config = new WifiConfiguration
				{
					Ssid = "\"" + ssid + "\"",
					PreSharedKey = "\"" + password + "\"",
					AllowedKeyManagement = new Java.Util.BitSet(1)
				};
				// A negative id means AddNetwork failed; that id is still passed to EnableNetwork
				// below.
				netId = ManagerWifi.AddNetwork(config);
				if (netId < 0)
				{
					Logger.Info(TAG, $"Cannot add new network id:{netId} ssid:{ssid}");
					tcs.TrySetResult(false);
				}

				var enabled = ManagerWifi.EnableNetwork(netId, true);
				if (!enabled)
				{
					Logger.Info(TAG, $"Cannot enable new network id:{netId} ssid:{ssid}");
					tcs.TrySetResult(false);
				}

				var reconnected = ManagerWifi.Reconnect();
				if (!reconnected)
				{
					Logger.Info(TAG, $"Cannot reconnect to id:{netId} ssid:{ssid}");
					tcs.TrySetResult(false);
				}

				// Waits a fixed three seconds for the connection to form; if the token is
				// cancelled, Task.Delay throws TaskCanceledException out of Connect.
				await Task.Delay((int)TimeSpan.FromSeconds(3).TotalMilliseconds, token);

				ssidCurrent = ManagerWifi.ConnectionInfo?.SSID;
				ssidNew = "\"" + ssid + "\"";
				if (ssidCurrent != ssidNew)
				{
					Logger.Info(TAG, $"Connection to {ssid} failed");
					tcs.TrySetResult(false);
				}

				// save the config

				var saved = ManagerWifi.SaveConfiguration();
				if (!saved)
				{
					Logger.Info(TAG, $"Cannot save config id:{netId} ssid:{ssid}");
					tcs.TrySetResult(false);
				}

				// Completes with true only when no earlier step has already set false.
				tcs.TrySetResult(true);
			}

			return await tcs.Task;
		}

		public static async Task<bool> Disconnect(CancellationToken token)
		{
			Logger.Info(TAG);

			var disconnected = false;

			var tcs = new TaskCompletionSource<bool>();

			token.RegisterForCancellation(() =>
			{
				tcs.TrySetResult(false);
			});

			var android_api_29 = Build.VERSION.SdkInt >= BuildVersionCodes.Q;
			Logger.Info(TAG, $"android_api_29:{android_api_29}");

			if (android_api_29)
			{
				// Passing null clears the process binding, and the result of that call is what
				// Disconnect returns on API 29 and later.
				disconnected = ManagerConnectivity.BindProcessToNetwork(null);
				if (_wifiCallback is not null)
				{
					ManagerConnectivity.UnregisterNetworkCallback(_wifiCallback);
					_wifiCallback = null;
				}
			}
			else
			{
				disconnected = ManagerWifi.Disconnect();
				// A cancelled token makes this delay throw instead of returning false.
				await Task.Delay(2000, token);
			}

			tcs.TrySetResult(disconnected); // setting same disconnected for both APIs for now
			return await tcs.Task;
		}

		/// <summary>
		/// Turns NetworkCallback's OnAvailable and OnUnavailable into C# events, to which Connect
		/// attaches its completion handlers.
		/// </summary>
		class WifiCallback : ConnectivityManager.NetworkCallback
		{
			public event Action<Network> Available;

			public event Action Unavailable;

			public override void OnAvailable(Network network)
			{
				base.OnAvailable(network);

				Available?.Invoke(network);
			}

			public override void OnUnavailable()
			{
				base.OnUnavailable();

				Unavailable?.Invoke();
			}
		}
	}
}
