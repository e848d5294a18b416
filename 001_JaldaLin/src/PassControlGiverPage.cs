/*
 * Lets the user hand this device's setup to another device. On appearing, the page writes a backup
 * file, then scans for peers over BLE and, on Android with Wi-Fi, over UDP port 40001. Both
 * scanners feed DiscoveredHandler, which merges peers by name into the list shown in the
 * CollectionView. Tapping a peer's BLE or UDP command gzips the backup, prefixes a 20-byte header
 * and sends it. _appearVersion, _bleScanning and _multicastLock carry state from OnAppearing to
 * OnDisappearing, so scanning started by one is undone by the other.
 */
using System.Collections.ObjectModel;
using System.Security.Cryptography;

namespace JaldaLin;

public class PassControlGiverPage : SelmerelPage
{
    private const string TAG = "PassControlLogging/PassControlGiverPage";
    
    private readonly IPeerScanner _udpScanner;
    private readonly IPeerConfigSender _udpSender;
    
    private readonly IPeerScanner _bleScanner;
    private readonly IPeerConfigSender _bleSender;
    private bool _isSending;
    private readonly INativeService _nativeService;
    /// <summary>
    /// Holds the object returned by MulticastAcquire so that OnDisappearing can hand it back to
    /// MulticastRelease.
    /// </summary>
    private object _multicastLock;
    /// <summary>
    /// Bumped on every appear and disappear; an OnAppearing whose captured value no longer matches
    /// stops before starting any scanner.
    /// </summary>
    private int _appearVersion;
    /// <summary>
    /// True only after the BLE scanner started without throwing, so Stop is called only for a scan
    /// that is running.
    /// </summary>
    private bool _bleScanning;
    private readonly SelmerelLabel _status;
    private ObservableCollection<Peer> Peers { get; }
    
    /// <summary>
    /// Setting this also switches the header label between Sending... and Scanning, and the two
    /// peer send handlers use it to drop taps while a send runs.
    /// </summary>
    private bool IsSending
    {
        get => _isSending;
        set
        {
            _isSending = value;
            _status.Text = value ? "Sending..." : "Scanning";
        }
    }

    public PassControlGiverPage()
    {
        Title = "Give Control";
        
        _nativeService = SelmerelContainer.Current.Resolve<INativeService>();

        Peers = new ObservableCollection<Peer>();
        
        _udpScanner = new UdpPeerReceiver(40001);
        _udpScanner.Discovered += DiscoveredHandler;
        _udpSender = new UdpConfigSender(40001);

        _bleScanner = new BlePeerScanner();
        _bleScanner.Discovered += DiscoveredHandler;
        _bleSender = new BlePeerSender();

        var clear = new SelmerelButton(false)
        {
            IsVisible = SystemInfo.Current.DeveloperMode,
            Text = "Clear",
            Padding = new Thickness(SelmerelSizes.Spacing, 0),
            HorizontalOptions = LayoutOptions.End,
        };
        clear.Clicked += ClearClickedHandler;
        
        _status = new SelmerelLabel()
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Center,
            Text = "Scanning..."
        };
        
        var manual = new SelmerelButton(false)
        {
            Padding = new Thickness(SelmerelSizes.Spacing, 0),
            HorizontalOptions = LayoutOptions.End,
            Text = "Manual connect",
            IsVisible = SystemInfo.Current.IsAndroid
        };
        manual.Clicked += ManualClickedHandler;
        
        var collectionView = new CollectionView
        {
            Header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = SelmerelSizes.Spacing,
                Children =
                {
                    _status,
                    manual,
                    clear
                }
            },
            ItemsSource = Peers,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                ItemSpacing = SelmerelSizes.Spacing
            },

            ItemTemplate = new DataTemplate(() =>
            {
                // Each row's commands receive an address string and route it to the BLE or UDP
                // send handler.
                return new PeerView
                {
                    SendBleCommand = new Command<string>(SendBlePacketHandler),
                    SendUdpCommand = new Command<string>(SendUdpPacketHandler)
                };
            }),
        };
        
        SetContent(collectionView);
        
        var shareButton = new ToolbarButton(ToolbarButton.Type.Share);
        shareButton.Clicked += ShareClickedHandler;
        AddNavigationBarItem(shareButton);
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        var version = ++_appearVersion;

        await CreateBackup();
        await Task.Delay(1000);

        // The backup and the one-second wait are awaited, so the page may have left or reappeared
        // in the meantime. A failed backup pops the page, and that disappear also changes the
        // version.
        if (version != _appearVersion)
        {
            return;
        }

        try
        {
            _bleScanner.Start();
            _bleScanning = true;
        }
        catch (Exception e)
        {
            // No Bluetooth adapter, or it is off: no BLE peer can be found.
            Logger.Error(TAG, e);
        }

        // UDP discovery runs only on Android and only when Wi-Fi is available; elsewhere only the
        // BLE scan is started.
        if (!SystemInfo.Current.IsAndroid)
        {
            return;
        }

        if (!SelmerelNetworkInfo.IsWiFiAvalable())
        {
            return;
        }
        
        // The lock is taken before the UDP scanner starts and is released in OnDisappearing.
        _multicastLock = _nativeService.MulticastAcquire();
        _udpScanner.Start();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        
        Logger.Info(TAG);
        
        _appearVersion++;
        if (_bleScanning)
        {
            _bleScanning = false;
            _bleScanner.Stop();
        }

        // Mirrors OnAppearing: the UDP scanner and multicast lock are used only on Android, and
        // _multicastLock is null here if Wi-Fi was unavailable on appearing.
        if (!SystemInfo.Current.IsAndroid)
        {
            return;
        }
        _udpScanner?.Stop();
        _nativeService?.MulticastRelease(_multicastLock);
        _multicastLock = null;
    }

    private async void ShareClickedHandler()
    {
        await FileTransferHelper.ShareFile(SelmerelFileTools.GetPassOnControlPath(true), "Give Control");
    }

    private async void ManualClickedHandler(object sender, EventArgs e)
    {
        Logger.Info(TAG);
        var result = await SelmerelNavigation.Current
            .DisplayPromptAsync("Manual IP address", "Enter devices address", "192.168.1.1");
        try
        {
            IsSending = true;
            var bytes = GetSendBackupData();
            await _udpSender.Send(result, bytes);
        }
        catch (Exception exception)
        {
            Logger.Error(exception.Message);
            await SelmerelNavigation.Current.DisplayAlert(exception.Message);
        }
        finally
        {
            IsSending = false;
        }
    }

    private void ClearClickedHandler(object sender, EventArgs e)
    {
        Logger.Info(TAG);
        Peers?.Clear();
    }

    private void DiscoveredHandler(Peer peer)
    {
        // Peers are matched by Name, so a device seen over both BLE and UDP stays a single entry.
        // A result that carries a Bluetooth address updates that field; any other result updates
        // the network address.
        var item = Peers.FirstOrDefault(p => p.Name.Equals(peer.Name));

        if (item != null)
        {
            if (!string.IsNullOrEmpty(peer.BluetoothAddress))
            {
                item.BluetoothAddress = peer.BluetoothAddress;
            }
            else
            {
                item.NetworkAddress = peer.NetworkAddress;
            }
            return;
        }

        // New peers are added on the main thread because Peers is bound to the CollectionView, and
        // discovery callbacks arrive from the scanners.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            Peers.Add(peer);
        });
    }

    private async Task CreateBackup()
    {
        try
        {
            BackupManager.CreateBackup(SelmerelFileTools.GetPassOnControlPath(true), "Pass On Control", true, false);
        }
        catch (Exception e)
        {
            Logger.Error(e.Message);
            await SelmerelNavigation.Current.DisplayAlert(e.Message);
            await SelmerelNavigation.Current.PopAsync();
        }
    }

    /// <summary>
    /// Gzips the backup zip next to itself and logs SHA-1 hashes of both files for comparison. It
    /// returns the compressed bytes framed by CreateByteArray; any failure is logged and returns
    /// null, which is then passed on to the sender.
    /// </summary>
    private static byte[] GetSendBackupData()
    {
        Logger.Info(TAG);
        
        var zipName = SelmerelFileTools.GetPassOnControlPath(true);
        var gzName = zipName + ".gz";
        try
        {
            ZipHelper.CompressFile(zipName, gzName);
            var bytes = File.ReadAllBytes(gzName);

            var zipHash = GetFileHash(gzName);
            var originHash = GetFileHash(zipName);
            Logger.Info(TAG, $"\nsource hash: {originHash}\nzip hash: {zipHash}");
            return CreateByteArray(bytes);
        }
        catch (Exception e)
        {
            Logger.Error(e.Message);
        }
        
        return null;
    }

    private async void SendUdpPacketHandler(string address)
    {
        if (IsSending)
        {
            return;
        }

        Logger.Info(TAG);
        
        try
        {
            IsSending = true;
            var bytes = GetSendBackupData();
            await _udpSender.Send(address, bytes);
        }
        catch (Exception e)
        {
            Logger.Error(e.Message);
            await SelmerelNavigation.Current.DisplayAlert(e.Message);
        }
        finally
        {
            // Reset in finally so a failed send does not leave the page stuck in the sending
            // state.
            IsSending = false;
        }
    }

    private async void SendBlePacketHandler(string address)
    {
        if (IsSending)
        {
            return;
        }

        Logger.Info(TAG);
        
        try
        {
            IsSending = true;
            var bytes = GetSendBackupData();
            await _bleSender.Send(address, bytes);
        }
        catch (Exception e)
        {
            Logger.Error(e.Message);
            await SelmerelNavigation.Current.DisplayAlert(e.Message);
        }
        finally
        {
            IsSending = false;
        }
    }
    
    /// <summary>
    /// Places the data behind a 20-byte header. The first four header bytes hold the data length
    /// from BitConverter in machine byte order, and bytes 4 to 19 are left zero. A 1000-byte input
    /// gives a 1020-byte array starting E8 03 00 00 on a little-endian device.
    /// </summary>
    private static byte[] CreateByteArray(byte[] data)
    {
        var byteData = BitConverter.GetBytes(data.Length);
        var dataArray = new byte[data.Length + 20];
        Array.Copy(byteData, 0, dataArray, 0, byteData.Length);
        Array.Copy(data, 0, dataArray, 20, data.Length);
        Logger.Info(TAG, $"taker chunk size:{20}\nchunk size array length: {byteData.Length}\nresult array size: {dataArray.Length}");
        return dataArray;
    }
    
    /// <summary>
    /// SHA-1 of the whole file, Base64-encoded, used only for the log line.
    /// </summary>
    private static string GetFileHash(string path)
    {
        using var sha1 = new SHA1Managed();
        
        var data = File.ReadAllBytes(path);
        return Convert.ToBase64String(sha1.ComputeHash(data));
    }
}
