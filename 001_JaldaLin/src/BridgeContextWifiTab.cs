/*
 * Builds and drives the Wi-Fi settings tab of a bridge popup: switches for access point and
 * network joining, status labels, an SSID button, an IP mode button, IP rows and a protocol
 * picker. Refresh reads the bridge's runtime Wi-Fi status into a small cache of the AP, STA and
 * protocol values, paints the controls from that cache, then queries the current IP setting and
 * paints the IP rows. The toggle and protocol handlers write the user's choice into the cache,
 * send it through WifiSender and repaint. The view methods dereference the cache, so Refresh must
 * have built it first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

#nullable enable
namespace JaldaLin
{
	public class BridgeContextWifiTab : BridgeContextTab
	{
		private const string TAG = "Connection/BridgeContextWifiTab";
		
		/// <summary>
		/// Holds the last known AP, STA and protocol values. Refresh passes in the values read from
		/// the bridge as reference values, the handlers overwrite the entries with the user's
		/// choices, and the view methods read Value.
		/// </summary>
		private class Cache
		{
			public CacheEntry<bool> AP;
			public CacheEntry<bool> STA;
			public CacheEntry<WifiProtocol> Protocol;
		}

		private Cache? _cache;

		private readonly SwitchButton _apMode;
		private readonly SelmerelLabel _apStatus;
		private readonly ElementGridRow _apStatusRow;
		private readonly SwitchButton _staMode;
		private readonly SelmerelButton _staSetSsidButton;
		private readonly SelmerelButton _ipMode;
		private readonly ElementGridRow _staStaticIpRow;
		private readonly SelmerelLabel _staStaticIp;
		private readonly SelmerelLabel _staStatus;
		private readonly ElementGridRow _staCurrentIpRow;
		private readonly SelmerelLabel _staCurrentIp;
		private readonly TextComboBox<WifiProtocol> _protocol;
		/// <summary>
		/// Starts as an empty setting and is replaced by each completed IP query in Refresh; the IP
		/// mode button hands it to the editor.
		/// </summary>
		private wifi_current_ip_setting_t _currentIpSetting = new wifi_current_ip_setting_t();

		public BridgeContextWifiTab(BridgeContextPopup2 popup, Bridge bridge) : base(popup, bridge, true)
		{
			// In legacy mode no controls are built and Content is left unset; Refresh also returns
			// early for legacy.
			if (Legacy)
				return;

			var grid = new ElementGrid(20, 4)
			{
				Padding = SelmerelSizes.Spacing
			};
			var row = 0;

			var apModeLabel = new MyLabel("Access Point");
			_apMode = new SwitchButton();

			_apMode.Toggled += ModeToggledHandler;

			grid.AddElementControls(row++, apModeLabel, _apMode);

			var apStatusLabel = new MyLabel("Access Point Status");
			_apStatus = new SelmerelLabel
			{
				HeightRequest = 2 * SelmerelSizes.StandardHeight,
				VerticalTextAlignment = TextAlignment.Center
			};
			_apStatusRow = grid.AddElementControls(row++, apStatusLabel, _apStatus);

			var staModeLabel = new MyLabel("Join network");
			_staMode = new SwitchButton();

			_staMode.Toggled += ModeToggledHandler;

			grid.AddElementControls(row++, staModeLabel, _staMode);

			var staStatusLabel = new MyLabel("Network Status");
			_staStatus = new SelmerelLabel
			{
				HeightRequest = 2 * SelmerelSizes.StandardHeight,
				VerticalTextAlignment = TextAlignment.Center
			};

			grid.AddElementControls(row++, staStatusLabel, _staStatus);

			var setSsidLabel = new MyLabel("");
			_staSetSsidButton = new SelmerelButton(false)
			{
				Text = "Set Network SSID"
			};

			_staSetSsidButton.Clicked += StaSsidPasswordSetSsidHandler;

			grid.AddElementControls(row++, setSsidLabel, _staSetSsidButton);

			var ipModeLabel = new MyLabel("IP Mode");
			_ipMode = new SelmerelButton(false)
			{
				Text = "..."
			};

			// Stays disabled until the IP update finds the station enabled and connected.
			_ipMode.IsEnabled = false;
			_ipMode.Clicked += IpModeHandler;

			grid.AddElementControls(row++, ipModeLabel, _ipMode);

			var staStaticIpLabel = new MyLabel("STATIC IP");
			_staStaticIp = new SelmerelLabel();
			_staStaticIpRow = grid.AddElementControls(row++, staStaticIpLabel, _staStaticIp);

			var staCurrentIpLabel = new MyLabel("Current IP");
			_staCurrentIp = new SelmerelLabel();
			_staCurrentIpRow = grid.AddElementControls(row++, staCurrentIpLabel, _staCurrentIp);

			var protocolLabel = new MyLabel("Supported protocol");
			_protocol = new TextComboBox<WifiProtocol>
			{
				Data = new Dictionary<WifiProtocol, string>
				{
					{ WifiProtocol.Undefined, "---" },
					{ WifiProtocol.B, "802.11b" },
					{ WifiProtocol.BG, "802.11bg" },
					{ WifiProtocol.BGN, "802.11bgn" }
				}
			};
			_protocol.ValueChanged += ProtocolHandler;

			grid.AddElementControls(row++, protocolLabel, _protocol);

			var scrollView = new ScrollView
			{
				Content = grid
			};

			Content = scrollView;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			Logger.Info(TAG, "");
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			Logger.Info(TAG, "");
		}

		public override async Task Refresh(CancellationTokenSource cts)
		{
			Logger.Info(TAG, "");
			if (Legacy)
				return;

			try
			{
				var st = Bridge.Runtime.WifiStatus;
				var mode = st.GetConfiguredMode();
				var apEnabled = mode.HasFlag(WifiMode.AP);
				var staEnabled = mode.HasFlag(WifiMode.STA);
				var protocol = (WifiProtocol)st.wifi_standard;
				Logger.Info(TAG, $"ap:{apEnabled}, sta:{staEnabled}, protocol:{protocol}");

				// The first refresh creates the cache from the bridge values; later refreshes hand
				// the new values to the existing entries instead of replacing them.
				if (_cache == null)
					_cache = new Cache
					{
						AP = CacheEntry<bool>.Create(apEnabled),
						STA = CacheEntry<bool>.Create(staEnabled),
						Protocol = CacheEntry<WifiProtocol>.Create(protocol)
					};
				else
				{
					_cache.AP.SetReferenceValue(apEnabled);
					_cache.STA.SetReferenceValue(staEnabled);
					_cache.Protocol.SetReferenceValue(protocol);
				}

				// Switches and status are painted before the IP query, so they reflect the new
				// status even if the query fails or is cancelled.
				UpdateView();

				var currentIpSetting = await WifiSender.SendCurrentIpSettingQuery(cts);
				_currentIpSetting = currentIpSetting;
				UpdateView_CurrentIpSetting();
			}
			catch (TaskCanceledException) { } catch (Exception e)
			{
				// Cancellation through cts ends the refresh silently; other errors are only
				// logged, leaving the IP rows as last painted.
				Logger.Warn(TAG, e);
			}
			finally
			{
				Logger.Info(TAG, "finally");
			}
		}

		private void UpdateView()
		{
			var st = Bridge.Runtime.WifiStatus;
			var ap = _cache!.AP.Value;
			var sta = _cache!.STA.Value;
			var protocol = _cache!.Protocol.Value;
			// The protocol picker is enabled only when station mode is on and the status reports a
			// connection (sta_is_connected above zero).
			var staConnected = sta && st.sta_is_connected > 0;

			_apMode.IsToggled = ap;
			_apStatusRow.IsVisible = true;
			_apStatus.Text = WifiTools.FormatApStatus(ap, st);

			_staMode.IsToggled = sta;
			_staStatus.Text = WifiTools.FormatStaStatus(sta, st);

			_staSetSsidButton.IsEnabled = true;

			_protocol.IsEnabled = staConnected;
			_protocol.Value = protocol;
		}

		private void UpdateView_CurrentIpSetting()
		{
			var st = Bridge.Runtime.WifiStatus;
			var ap = _cache!.AP.Value;
			var sta = _cache!.STA.Value && st.sta_is_connected > 0;

			_ipMode.IsEnabled = sta;
			var mode = _currentIpSetting!.ip_mode;
			_ipMode.Text = WifiTools.WebIpModeToString((WifiIpMode)mode);

			// When the station is connected, exactly one IP row shows: the static row for Static
			// mode, the current IP row for any other mode. Both rows hide when it isn't connected,
			// and both labels show the same formatted station IP.
			_staStaticIpRow.IsVisible = sta && _currentIpSetting.ip_mode == wifi_ip_mode_e.Static;
			_staStaticIp.Text = WifiTools.FormatStaIp(st);

			_staCurrentIpRow.IsVisible = sta && !(_currentIpSetting.ip_mode == wifi_ip_mode_e.Static);
			_staCurrentIp.Text = WifiTools.FormatStaIp(st);
		}

		private void ModeToggledHandler(object sender, EventArgs e)
		{
			Logger.Info(TAG, "");

			try
			{
				var ap = _apMode.IsToggled;
				var sta = _staMode.IsToggled;
				// The cache takes the switch states before the command goes out, so the repaint
				// below reads the user's choice.
				_cache!.AP = ap;
				_cache!.STA = sta;

				// Builds the mode from both switches: AP on and STA off gives WifiMode.AP, both on
				// gives AP|STA, and both off gives zero.
				WifiMode mode = 0;
				if (ap)
					mode |= WifiMode.AP;
				if (sta)
					mode |= WifiMode.STA;

				WifiSender.SendControlCommandSync(mode);

				UpdateView();
				UpdateView_CurrentIpSetting();
			}
			catch (Exception err)
			{
				Logger.Error(TAG, err);
			}
		}

		private async void StaSsidPasswordSetSsidHandler(object sender, EventArgs e)
		{
			Logger.Info(TAG, "");

			// The handler is async void, so this catch keeps an exception from escaping with no
			// caller to receive it.
			try
			{
				string? ssid = null;
				await Wifi.ConfigureNetworkToConnect2(true, ssid);
			}
			catch (Exception err)
			{
				Logger.Error(TAG, err);
			}
		}

		private async void IpModeHandler(object sender, EventArgs e)
		{
			try
			{
				await Wifi.CurrentIpSetting(_currentIpSetting!);
			}
			catch (Exception err)
			{
				// Errors from editing the IP setting are shown to the user instead of being
				// logged.
				await SelmerelNavigation.Current.DisplayAlert(err.Message);
			}
		}

		private void ProtocolHandler()
		{
			Logger.Info(TAG, "");

			try
			{
				var value = _protocol.Value;
				// The cache is updated before sending, so a repaint shows the chosen protocol.
				_cache!.Protocol = value;
				
				WifiSender.SendProtocol(value);
			}
			catch (Exception)
			{
				System.Diagnostics.Debugger.Break();
			}
		}
	}
}
