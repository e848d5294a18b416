/*
 * Contracts for platform services: IBridgeService sends bridge requests and receives bridge
 * battery reports, and IRemoteControl starts and stops a remote control exposed by a URL.
 * INativeService covers native features such as screen capture, sharing, alerts, image resizing,
 * Wi-Fi and sound.
 */
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;


namespace JaldaLin
{
    public interface IBridgeService
    {
        void Send(string request);
        void OnBridgeBatteryInfoReceived(int batteryLevel, bool isCharging);
    }

    public interface IRemoteControl
    {
        /// <summary>
        /// Active can be set, while IsStarted is read-only, so the started state is reported apart
        /// from the Active switch. StartStop sits beside the separate Start and Stop methods.
        /// </summary>
        bool Active { get; set; }
        string GetUrl();
        void StartStop();
        bool IsStarted { get; }
        void Start();
        void Stop();
    }

    public interface INativeService
    {
        Task<byte[]> CaptureScreen();
        void ShareText(string data);
        void OpenPdfFile(string path, string appName = null);

        string GetSystemLanguage();
        void SetGlobalTouchHandler(IGlobalTouchHandler handler);
        void SetOrientationLock(bool value); // Windows only
        /// <summary>
        /// Returns an opaque object that is handed back to MulticastRelease.
        /// </summary>
        object MulticastAcquire();
        void MulticastRelease(object multicastLockObject);
        bool IsLocationEnabled();
        void OpenDeviceSettingsLocation();
        SelmerelAlert CreateAlert(SelmerelAlertStyle style, string caller);
        bool IsIOSApplicationOnMac();
        string GetDeviceInternetAddress();
        bool IsBleSupported();

        Task<System.Drawing.Size> GetResizedImage(string source, int compression, string destination);

        Task<bool> WifiConnect(string ssid, string password, CancellationToken token);
        Task<string> WifiGetCurrentNetwork(CancellationToken token);
        Task<IEnumerable<string>> WifiScanAvailableNetworks(CancellationToken token);
        Task<bool> WifiDisconnect(CancellationToken token);

        void PlaySound(string name, Stream stream);
    }
}
