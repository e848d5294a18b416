/*
 * Shows the user's saved bridges and runs timed scans that list newly discovered ones below them.
 * The add button opens AddBridgePage, whose callback AddBridge passes scan flags to StartScan.
 * PrepareScan drops transports that cannot be used, and StartScan runs the scanners for a fixed
 * time while the label shows progress. Discoveries reach the page through
 * ScannerDiscoveredHandler, are checked against saved and already listed bridges, and are added to
 * the list, which is then sorted by signal strength. _scanCts is the shared scan state: it is
 * non-null only while StartScan runs past preparation, and StopScan cancels it.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;

using Debugger = System.Diagnostics.Debugger;

namespace JaldaLin
{
	public class ManageBridgesPage : SelmerelPage, INavigationBridgeElement
	{
		const string TAG = "Connection/ManageBridgesPage";
		/// <summary>
		/// Set on the first OnAppearing so the add page opens by itself at most once, and only when
		/// no bridges are saved.
		/// </summary>
		bool _appeared;

		readonly SeparatorView _myHeader;
		readonly BridgeCollectionView _myBridgesView;
		readonly SeparatorView _discoveredHeader;
		readonly SelmerelLabel _scanningLabel;
		readonly ActivityIndicator _scanningIndicator;
		readonly BridgeCollectionView _discoveredBridgesView;
		readonly BridgeCollection _discoveredBridges;

		/// <summary>
		/// Non-null marks a scan in progress, as IsScanning reports; StartScan's finally block
		/// always resets it to null.
		/// </summary>
		CancellationTokenSource? _scanCts;
		/// <summary>
		/// Name of the current WiFi network, read only for ArtNet scans and appended to the
		/// scanning label.
		/// </summary>
		string? _ssid;
		readonly BridgeSortThrottler _throttler;

		bool IsScanning()
		{
			return _scanCts != null;
		}

		public ManageBridgesPage()
		{
			Logger.Info(TAG);

            _throttler = new BridgeSortThrottler();
            _discoveredBridges = new BridgeCollection();

            Title = Localization.Current.sidebar_manage_btbs;

			var addButton = new ToolbarButton("toolbar_ic_action_new.png", false);
			addButton.Clicked += () => AddClickedHandler(addButton, EventArgs.Empty);
			AddNavigationBarItem(addButton);

			if (SystemInfo.Current.DeveloperMode)
			{
				var cancelButton = new ToolbarButton("ic_action_cancel.png", false);
				// Only in developer mode: after confirmation it cancels any running scan and
				// empties the discovered list.
				cancelButton.Clicked += async () =>
				{
					var confirmed = await SelmerelNavigation.Current.DisplayConfirmationAlert("Stop scan?");
					if (!confirmed)
						return;
					await StopScan();
					ClearDiscoveredBridges();
				};
				AddNavigationBarItem(cancelButton);
			}

			_myHeader = new SeparatorView(Localization.Current.todo_my_bridges ?? "");
			_myBridgesView = new BridgeCollectionView();

            _scanningLabel = new SelmerelLabel();
            _scanningIndicator = new ActivityIndicator { Color = SelmerelColors.WhiteTextColor };

            _discoveredHeader = new SeparatorView(Localization.Current.todo_other_bridges ?? "") { IsVisible = false };
			_discoveredBridgesView = new BridgeCollectionView { IsVisible = false };

			var pageContent = new StackLayout
			{
				Padding = new Thickness(20, 10),
				Children =
				{
					_myHeader, _myBridgesView,
					_scanningLabel, _scanningIndicator,
					_discoveredHeader, _discoveredBridgesView
				}
			};

			SetScrollContent(pageContent);

			// The discovered list binds to this page's own collection, while the saved list binds
			// straight to storage, so adding or removing saved bridges updates that view without
			// this page.
			BindableLayout.SetItemsSource(_discoveredBridgesView, _discoveredBridges.Bridges);
			BindableLayout.SetItemsSource(_myBridgesView, BridgeService.Current.MyStorage.Bridges);
			BridgeService.Current.MyStorage.Bridges.CollectionChanged += MyBridgesOnCollectionChanged;
		}

        protected override async void OnAppearing()
        {
            Logger.Info(TAG);
            base.OnAppearing();

            SelmerelMessaging.Current.Register<BridgeAction>(this, MessagingCenter_BridgeAction_Handler);

            Refresh();

            if (!_appeared)
            {
                _appeared = true;
                // _myHeader.IsVisible was just set by Refresh from whether any bridge exists, so a
                // hidden header means nothing is saved yet.
                if (!_myHeader.IsVisible)
                    AddClickedHandler(null, EventArgs.Empty);
            }
        }

        protected override void OnDisappearing()
        {
	        base.OnDisappearing();
	        var scanning = IsScanning();
            Logger.Info(TAG, $"scanning:{scanning}");
            if (scanning)
                StopScan();
            SelmerelMessaging.Current.Unregister<BridgeAction>(this);
            // Resets the scan flags of all known bridges so no leftover scan state stays on them
            // once the page is gone.
            ClearScanFlags();
        }

        private void ClearScanFlags()
		{
			foreach (var bridge in BridgeService.Current.GetBridges())
				bridge.Runtime.ScanFlags = BridgeScanFlags.None;
		}

		void Refresh()
		{
			Logger.Info(TAG);
			var any = BridgeService.Current.GetBridges().Any();
			var scanning = IsScanning();
			_myHeader.IsVisible = any;

			_scanningLabel.IsVisible = scanning;
			_scanningIndicator.IsVisible = scanning;
			_scanningIndicator.IsRunning = scanning;

			// -1 keeps the percentage out of the text; only StartScan's progress loop passes 0 to
			// 99.
			RefreshScanningLabel(-1);
		}

		private void RefreshScanningLabel(int progress)
		{
			// Refresh sets visibility first, so an idle page always ends with an empty label.
			if (!_scanningLabel.IsVisible)
			{
				_scanningLabel.Text = "";
				return;
            }

			var scanningText = Localization.Current.sidebar_searching_bridges;

			if (progress >= 0)
				scanningText = $"{scanningText} ({progress} %)";

			if (!string.IsNullOrEmpty(_ssid))
				scanningText += Environment.NewLine + "(This device connected to '" + _ssid + "' WiFi network)";

			_scanningLabel.Text = scanningText;
		}

		private void MyBridgesOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
		{
			_myBridgesView.IsVisible = BridgeService.Current.MyStorage.Bridges.Any();
		}

		private void MessagingCenter_BridgeAction_Handler(object s, BridgeAction action)
		{
			Logger.Info(TAG, $"action:{action}");
			StopScan();
		}

		void AddClickedHandler(object? sender, EventArgs e)
		{
			Logger.Info(TAG);
			
			var page = new AddBridgePage(AddBridge);
			SelmerelNavigation.Current.PushAsync(page);
		}
		
		/// <summary>
		/// Callback handed to AddBridgePage with the transports to scan. An emulator always loses
		/// the Bluetooth flag here, and an empty result starts no scan.
		/// </summary>
		private void AddBridge(BridgeScanFlags flags)
		{
			var virtualDevice = SystemInfo.Current.VirtualDevice;
			Logger.Info(TAG, $"flags:{flags}, emulator:{virtualDevice}");

			if (virtualDevice)
				flags &= ~BridgeScanFlags.Bluetooth; //Bluetooth is off by default on emulator and user is ask to enable it. So we have to filter out Bluetooth for virtual device.

			if (flags != BridgeScanFlags.None)
				StartScan(flags);
			else
				// This can happen if somebody added new scanner into code but did not updated 
				// that code, so his scanner will never be used.
				Debugger.Break();
		}

		/// <summary>
		/// Returns false to cancel the scan; otherwise it may remove transports from its local copy
		/// of flags. StartScan still creates scanners from its own flags.
		/// </summary>
		async Task<bool> PrepareScan(BridgeScanFlags flags)
		{
			Logger.Info(TAG, $"flags:{flags}");

			ClearDiscoveredBridges();

			var bt = flags.HasFlag(BridgeScanFlags.Bluetooth);
			var ap = flags.HasFlag(BridgeScanFlags.WifiAccessPoint);
            var artnet = flags.HasFlag(BridgeScanFlags.ArtNet);

            Logger.Info(TAG, $"bt:{bt}, ap:{ap}, artnet:{artnet}");

			if (artnet)
			{
                try
                {
                    // If this throws, _ssid stays null, since StartScan cleared it, so ArtNet is
                    // dropped just below.
                    _ssid = await WifiNativeTools.GetCurrentNetwork();
				}
                catch (Exception e)
                {
                    Logger.Error(TAG, e.Message);
                    await SelmerelNavigation.Current.DisplayAlert(LocalizationTodo.TODO("Ensure that Location Services are enabled on your device."));
                }

                Logger.Info(TAG, "_ssid:" + _ssid);

				//remove artnet scanner when there's no connection
				if (artnet && string.IsNullOrEmpty(_ssid))
					flags &= ~BridgeScanFlags.ArtNet;
            }

            if (bt)
			{
				try
				{
					var native = SelmerelContainer.Current.Resolve<INativeService>();
					var locationEnabled = native.IsLocationEnabled();
					Logger.Info(TAG, $"locationEnabled:{locationEnabled}");

					if (!locationEnabled)
					{
						// If the user confirms, the scan is abandoned while the device settings
						// open; if not, checking continues with location off.
						var result = await SelmerelNavigation.Current.DisplayConfirmationAlert(LocalizationTodo.location_switched_off_on_this_device);
						if (result)
						{
							native.OpenDeviceSettingsLocation();
							return false;
						}
					}
				}
				catch (Exception e)
				{
					Logger.Error(TAG, e);
                }

                var bluetoothStatus = await BridgeService.Current.CheckBluetoothStatus(true);

				Logger.Info(TAG, $"bluetoothStatus:{bluetoothStatus}");

				if (!bluetoothStatus)
				{
					// With AddNewBridgePageRequired set, a Bluetooth failure cancels the whole
					// scan instead of scanning with the other transports.
					if (flags.HasFlag(BridgeScanFlags.AddNewBridgePageRequired))
						return false;
					flags &= ~BridgeScanFlags.Bluetooth;
				}
			}

			// Reached when every requested transport was removed, e.g. a Bluetooth-only request on
			// a device where Bluetooth is off.
			if (flags == BridgeScanFlags.None)
			{
				var message = LocalizationTodo.TODO("Please make sure that the Wi-Fi function or Bluetooth function is turned on on your device.");
				if(SystemInfo.Current.IsIOS)
					message += LocalizationTodo.TODO(" Ensure that Location Services are enabled on your device.");
				await SelmerelNavigation.Current.DisplayAlert(message);
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Runs one whole scan: prepare, ask for passwords, wait for the scanners to become
		/// available, scan for a fixed time, then stop them. Every exit, including a cancel from
		/// StopScan, passes through the finally block, which clears the scan state and refreshes
		/// the page.
		/// </summary>
		async Task StartScan(BridgeScanFlags flags)
		{
			Logger.Info(TAG, $"flags:{flags}");
			try
			{
				_ssid = null;
				if (_scanCts != null)
					Debugger.Break();

                var prepared = await PrepareScan(flags);

                Logger.Info(TAG, $"prepared:{prepared}");

				if (!prepared)
					return;
				
                // From here IsScanning is true, so the following Refresh shows the label and the
                // spinner.
                _scanCts = new CancellationTokenSource();
                BridgeService.Current.SetOffline(true);

				var connectionFactory = SelmerelContainer.Current.Resolve<IConnectionFactory>();
				var scanners = connectionFactory.CreateBridgeScanners(flags).ToList();

                var scannerWithPassword = false; //used when need to increase number of seconds to discover a route properly
                foreach (var scanner in scanners)
				{
					if (scanner is IBridgeScannerWithPasswordParameter scannerWithPasswordParameter)
					{
						if (SystemInfo.Current.DeveloperMode)
						{
							string? serial = null;
							// Returning here on null, or on an empty PIN below, leaves before any
							// scanner starts; the finally block still resets the state.
							serial = await SelmerelNavigation.Current.DisplayPromptAsync("DEVELOPMENT MODE", "Optional ARTWIFI serial number to better AP selection by OS", serial);
							if (serial == null)
								return;
							if (Int32.TryParse(serial, out var serialNumber))
							{
								// The parsed number is zero-padded to eight digits, e.g. "123"
								// becomes "00000123".
								var serialStr = $"{serialNumber:00000000}";
								scannerWithPasswordParameter.SetDebugSerial(serialStr);
							}
						}

						var pin = await BridgeTools.DisplaySelmerelBoxAppPairingPinPrompt(null);
						if (String.IsNullOrEmpty(pin)) return;
						// A PIN of "1234" gives the password "001234".
						var password = "00" + pin;
						Logger.Info(TAG, "password:***");
						scannerWithPasswordParameter.SetPassword(password);
						scannerWithPassword = true;
					}
				}

				Refresh();

				// Wait for mobile device to disconnect communication bridge(s)

				for (var i = 0; i < 10; ++i)
				{
					var notAvailable = scanners.Any(s => s.IsAvailable() == false);
					Logger.Info(TAG, $"notAvailable:{notAvailable}, i:{i}");
					if (!notAvailable)
						break;
					// Waits at most about ten seconds in one-second steps. A cancel from StopScan
					// makes this delay throw, and the outer catch ends the scan.
					await Task.Delay(1000, _scanCts.Token);
				}

				var scanning = scanners.Any(s => s.IsScanning());
				Logger.Info(TAG, $"flags:{flags}, scanning:{scanning}");

				// The scan is abandoned when any scanner already reports scanning, so no scanner
				// gets started twice.
				if (scanning)
				{
					Debugger.Break();
					return;
				}

				try
				{
					foreach (var scanner in scanners)
					{
						scanner.StartScan(ScannerDiscoveredHandler);
					}
				}
				catch (Exception e)
				{
					Logger.Warn(TAG, e);
				}

                Refresh();

                try
                {
                    // The value is in milliseconds: 30000 with a password scanner, else 10000.
                    // Divided by 100 this gives 300 or 100 ms per percent step, so the whole loop
                    // lasts about 30 or 10 seconds.
                    int secondsToScan = scannerWithPassword ? 30 * 1000 : 10 * 1000;
                    int msToUpdateProgressBar = secondsToScan / 100;
                    for (var progress = 0; progress < 100; ++progress)
                    {
                        RefreshScanningLabel(progress);
                        await Task.Delay(msToUpdateProgressBar, _scanCts.Token);
                    }
				}
				catch (Exception e)
				{
					// A cancel during the progress loop lands here, so the scanners below are
					// still stopped.
					Logger.Warn(TAG, e);
				}
				
				foreach (var scanner in scanners)
				{
					scanner.StopScan();
				}
            }
			catch (Exception e)
			{
				Logger.Error(TAG, e);
			}
			finally
			{
				_scanCts = null;
				_ssid = null;
				Refresh();
			}
		}

		/// <summary>
		/// Only signals cancellation; StartScan's finally block clears _scanCts. The one-second
		/// wait lets the running scan wind down before any await-ing caller goes on.
		/// </summary>
		async Task StopScan()
		{
			Logger.Info(TAG);
			if (_scanCts == null)
				return;

			_scanCts.Cancel();

			//wait till bridge scanning is really stopped
			await Task.Delay(1000);
		}

		void ScannerDiscoveredHandler(BridgeScan scan)
		{
            // Discoveries are handled on the main thread because they change the bound collection
            // and view visibility.
            MainThread.BeginInvokeOnMainThread(() => ScannerDiscoveredHandlerImpl(scan));
		}

		/// <summary>
		/// Returns false when a listed bridge has the same name and the same Bluetooth capability
		/// as the scan. A saved "Lamp" that can use Bluetooth and a scan of "Lamp" over TCP differ
		/// in transport, so that scan is accepted.
		/// </summary>
		private bool CheckBridge(IEnumerable<BridgeViewModel> bridges, BridgeScan scan, int v)
		{
			foreach (var bridge in bridges)
			{
				if(bridge.Name.Equals(scan.Name))
				{
					var usesBluetooth = scan.ConnectionMethod == BridgeConnectionMethod.Bluetooth;
					if (bridge.CanBluetooth == usesBluetooth)//we need to accept BT and TCP/IP bridge with same same
						return false;
				}
			}
			return true;
		}

		private void ScannerDiscoveredHandlerImpl(BridgeScan scan)
		{
			Logger.Info(TAG, $"scan:{scan}");

			var scanFlags = scan.Flags;
			// The scan is checked first against all known bridges, then against this scan's
			// results, so repeated reports of one bridge add it only once.
			if (!CheckBridge(BridgeService.Current.GetBridges(), scan, 1))
				return;

            if (!CheckBridge(_discoveredBridges.Bridges, scan, 2))
                return;

			var persistentBridge = new Bridge(scan.Id, scan.Name, scanFlags, scan.Rssi);
			persistentBridge.SetLastConnectionMethod(scan.ConnectionMethod);

            //we make sure this is not SelmerelBox Access Point bridge, that doesn't have address
            if (!scan.Flags.HasFlag(BridgeScanFlags.WifiAccessPoint))
			{
				// The first matching case wins, so a scan carrying both Bluetooth and ArtNet flags
				// gets only a Bluetooth address.
				switch (scan.Flags)
				{
					case var _ when scan.Flags.HasFlag(BridgeScanFlags.Bluetooth):
						persistentBridge.BluetoothAddress = scan.Id;
						break;
					case var _ when scan.Flags.HasFlag(BridgeScanFlags.WifiAccessPoint):
						persistentBridge.NetworkAddress = "192.168.4.1";
						break;
					case var _ when scan.Flags.HasFlag(BridgeScanFlags.ArtNet):
						persistentBridge.NetworkAddress = scan.Id;
						break;
				}
			}

			persistentBridge.Runtime.State |= BridgeState.Discovered;

			var bridge = new BridgeViewModel(persistentBridge);

			_discoveredBridges.Bridges.Add(bridge);
			_discoveredHeader.IsVisible = _discoveredBridgesView.IsVisible = true;
			SortBridges();

			// On iOS, finding an access-point bridge ends the scan early.
			if (SystemInfo.Current.IsIOS && scan.Flags.HasFlag(BridgeScanFlags.WifiAccessPoint))
				StopScan();
		}

		private void SortBridges()
		{
            _throttler.Send(_discoveredBridges.Bridges);
		}

		private void ClearDiscoveredBridges()
		{
			_discoveredBridges.Bridges.Clear();
			_discoveredHeader.IsVisible = _discoveredBridgesView.IsVisible = false;
		}

		/// <summary>
		/// Used by navigation to reset the page: it updates the saved-list visibility and removes
		/// this page's earlier discoveries.
		/// </summary>
		void INavigationBridgeElement.OnMessage()
		{
            _myBridgesView.IsVisible = BridgeService.Current.MyStorage.Bridges.Any();
            Refresh();
			ClearDiscoveredBridges();
		}

		/// <summary>
		/// Sorts the discovered list by signal strength, strongest first. Send stores the latest
		/// collection and queues a run with the base throttler, which is built with 2000, and
		/// OnSend does the sorting.
		/// </summary>
		private class BridgeSortThrottler : GenericThrottler
		{
			ObservableCollection<BridgeViewModel> _bridges = null!;

			public BridgeSortThrottler() : base(2000)
			{
			}

			public void Send(ObservableCollection<BridgeViewModel> bridges)
			{
				_bridges = bridges;
				QueueSend();
			}

			protected override void OnSend()
			{
				MainThread.BeginInvokeOnMainThread(() =>
				{
					// One pass over a snapshot, with each index looked up again because earlier
					// moves shift positions. A weaker bridge moves one place down, e.g. [-90, -60]
					// becomes [-60, -90].
					foreach (var bridge in _bridges.ToList())
					{
						var index = _bridges.IndexOf(bridge);
						var next = _bridges.ElementAtOrDefault(index + 1);
						if (next == null)
							continue;

						var rssi = PrepareRssi(bridge.Runtime.Rssi);
						var nextRssi = PrepareRssi(next.Runtime.Rssi);
						if (rssi < nextRssi)
							_bridges.Move(index, index + 1);
					}
				});
			}

			/// <summary>
			/// Maps 0 to -80 and a real -80 to -79, so a bridge reporting 0 sorts below one that
			/// reports -80.
			/// </summary>
			private short PrepareRssi(short rssi)
			{
				if (rssi == -80)
					return -79;
				if (rssi != 0)
					return rssi;
				return -80;
			}
		}
	}
}
