/*
 * Defines a popup that lists nearby Wi-Fi networks as buttons, plus the data and view types for
 * each entry. When shown, it starts a worker that refreshes the list every ten seconds until the
 * popup disappears and cancels it. Each refresh queries the box, decodes the SSIDs and reconciles
 * the buttons by SSID. Picking a network, or Other with a null SSID, stores SelectedSsid, sets an
 * OK result and closes; Cancel closes with a Cancel result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

#nullable enable
namespace JaldaLin
{
	public class WifiNetwork
	{
		public sbyte Rssi;
		public byte Channel;
		public string? Ssid;
	}

	public class WifiNetworkView : Grid
	{
		public readonly WifiNetwork Network;

		public WifiNetworkView(WifiNetwork network, Action<string?> callback)
		{
			Network = network;
			Padding = new Thickness(2);

			var button = new SelmerelButton(false)
			{
				Text = $"{network.Rssi} dBm, CH:{network.Channel} {network.Ssid}"
			};

			// The callback receives this network's SSID, which can be null; a null callback is
			// ignored.
			button.Clicked += (a, b) => { callback?.Invoke(network.Ssid); };

			Children.Add(button);
		}
	}

	public class WifiNetworksPopup : BasePopup, INavigationBridgeElement
	{
		private const string TAG = "Connection/WifiNetworksPopup";
		
		public string? SelectedSsid { get; private set; }
		private CancellationTokenSource? _cts;
		private readonly ActivityIndicator _activity;
		private readonly SelmerelLabel _info;
		private readonly StackLayout _networks;
		private int _step;

		public WifiNetworksPopup()
		{
			Logger.Info(TAG, "");
			Title = "Wifi networks...";

			_activity = new ActivityIndicator
			{
				Color = Colors.White,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				IsRunning = false
			};

			_info = new SelmerelLabel
			{
				Text = "Searching for networks...",
				HeightRequest = SelmerelSizes.StandardHeight
			};

			_networks = new StackLayout
			{
				Orientation = StackOrientation.Vertical
			};
			
			var networkScrollView = new ScrollView
			{
				Content = _networks,
				HeightRequest = SelmerelSizes.ScreenHeight * 0.5
			};

			var content = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Children =
				{
					_activity,
					_info,
					networkScrollView
				}
			};

			Content = content;

			AddButton(Localization.Current.general_cancel, CancelHandler);
			AddButton("Other", OtherHandler);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			Logger.Info(TAG, "");

			// The task is discarded; Worker catches its own exceptions.
			_ = Worker();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			Logger.Info(TAG, "");

			// Cancelling makes the pending Task.Delay throw TaskCanceledException, which ends the
			// worker loop silently.
			_cts?.Cancel();
		}

		public void OnMessage()
		{
			Logger.Info(TAG, "");

			// Closes without touching PopupResult or SelectedSsid.
			SelmerelNavigation.Current.ClosePopup(this);
		}

		private void CancelHandler(object? sender, EventArgs e)
		{
			PopupResult = PopupResult.Cancel;
			SelmerelNavigation.Current.ClosePopup(this);
		}

		private void OtherHandler(object? sender, EventArgs e)
		{
			SelectSsid(null);
		}

		private async Task Worker()
		{
			try
			{
				_cts = new CancellationTokenSource();

				while (true)
				{
					Logger.Info(TAG, $"Worker.step {_step++}...");
					// Refresh is async void and isn't awaited, so the ten-second delay starts at
					// once and a slow query can overlap the next one.
					Refresh();
					await Task.Delay(10000, _cts.Token);
				}
			}
			catch (TaskCanceledException) { } catch (Exception e)
			{
				Logger.Error(TAG, e);
			}
			finally
			{
				_cts = null;
				Logger.Info(TAG, "finally");
			}
		}

		private async void Refresh()
		{
			try
			{
				_activity.IsRunning = true;

				var networks = new List<WifiNetwork>();
				var wifiNetworks = await WifiSender.SendGetNetworkList();

				foreach (var wifiNetwork in wifiNetworks)
				{
					var network = new WifiNetwork
					{
						Rssi = wifiNetwork.rssi,
						Channel = wifiNetwork.channel,
						Ssid = InteropStringDecoder.DecodeString(Encoding.ASCII, wifiNetwork.ssid)
					};
					networks.Add(network);
				}

				var remove = new List<WifiNetworkView>();
				// The cast holds because only WifiNetworkView items are ever added to this layout.
				var views = _networks.Children.Cast<WifiNetworkView>().ToList();
				foreach (var view in views)
				{
					// A null SSID matches only another null SSID.
					var exists = networks.Any((n) => { return string.Equals(n.Ssid, view.Network.Ssid); });

					if (!exists)
						remove.Add(view);
				}

				foreach (var view in remove)
					_networks.Children.Remove(view);

				foreach (var network in networks)
				{
					// Checked against the snapshot taken before removal. Networks already shown
					// keep their views, with the RSSI and channel text they were first built with.
					// A name that appears twice in one result and isn't yet displayed gets two
					// views.
					var exists = views.Any((v) => { return string.Equals(v.Network.Ssid, network.Ssid); });

					if (!exists)
					{
						var view = new WifiNetworkView(network, SelectSsid);
						_networks.Children.Add(view);
					}
				}

				_info.Text = $"Found {networks.Count} network(s)";
			}
			finally
			{
				// Runs even when the query throws, so the indicator doesn't stay spinning.
				_activity.IsRunning = false;
			}
		}

		private void SelectSsid(string? ssid)
		{
			Logger.Info(TAG, "ssid:" + ssid);

			SelectedSsid = ssid;
			PopupResult = PopupResult.OK;
			SelmerelNavigation.Current.ClosePopup(this);
		}
	}
}
