/*
 * Implements on Android the platform services that shared code reaches through INativeService,
 * each method working directly against Android APIs through the current MAUI activity or the
 * application context. File-based calls copy data into app storage first: PDFs into the private
 * files directory for FileProvider, and sounds into the sounds directory for MediaPlayer. Wi-Fi
 * operations delegate to SelmerelWifiManagerTools. Multicast locks are handed out as plain objects
 * that must come back to MulticastRelease.
 */
#nullable enable

using System.Drawing;

using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Locations;
using Android.Media;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Runtime;
using Android.Text.Format;
using AndroidX.Core.Content;
using AndroidX.Core.Location;
using Java.IO;
using Java.Util;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Media;
using SkiaSharp;

using File = Java.IO.File;
using Size = System.Drawing.Size;
using WifiManager = Android.Net.Wifi.WifiManager;

namespace JaldaLin
{
    public class NativeService : INativeService
    {
        private const string TAG = "Connection/NativeService";

        private static Android.App.Activity CurrentActivity => Platform.CurrentActivity!;

        public async Task<byte[]?> CaptureScreen()
        {
            // If the screenshot stream is not a MemoryStream, the cast gives null and the method
            // returns null.
            await using var stream = await (await Screenshot.CaptureAsync()).OpenReadAsync() as MemoryStream;

            return stream?.ToArray();
        }

        public void SetOrientationLock(bool isLocked)
        {
            // Locked means portrait; unlocked follows the user's rotation setting.
            CurrentActivity.RequestedOrientation = isLocked
                ? ScreenOrientation.Portrait
                : ScreenOrientation.User;
        }

        public void ShareText(string? data)
        {
            var intent = new Intent(Intent.ActionSend);
            intent.SetType("text/plain");
            intent.PutExtra(Intent.ExtraText, data);
            // NewTask is set because the chooser is started from the application context, not from
            // an activity.
            intent.AddFlags(ActivityFlags.NewTask);

            var chooserIntent = Intent.CreateChooser(intent, "Choose an App");
            chooserIntent!.AddFlags(ActivityFlags.NewTask);

            Android.App.Application.Context.StartActivity(chooserIntent);
        }

        public void OpenPdfFile(string? path, string appName)
        {
            var filename = System.IO.Path.GetFileName(path);

            // The PDF is copied in 1 KB chunks into the app's private files directory under its
            // own file name, replacing an earlier copy with that name, so the FileProvider can
            // serve it.
            using (var inputStream = new System.IO.FileStream(path!, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                using (var outputStream = CurrentActivity.OpenFileOutput(filename, FileCreationMode.Private))
                {
                    int bytesRead;
                    var buffer = new byte[1024];
                    while ((bytesRead = inputStream.Read(buffer, 0, buffer.Length)) != 0)
                        outputStream!.Write(buffer, 0, bytesRead);
                }
            }

            var location = new File(CurrentActivity.FilesDir!.ToString(), filename);
            var lowerCaseAppName = appName.ToLower();
            // The "jaldalin" app name maps to the "jaldalin10" provider authority; this string must
            // match the authority declared in the manifest or GetUriForFile throws.
            if (lowerCaseAppName == "jaldalin")
                lowerCaseAppName = "jaldalin10";
            // For example, "Tool" becomes the segment "tool" in the authority string.
            var authority = $"com.asteraled.{lowerCaseAppName}.fileprovider";

            var contentUri = FileProvider.GetUriForFile(Android.App.Application.Context, authority, location);
            var intent = new Intent(Intent.ActionView);
            // The read grant lets the chosen viewer open the content URI.
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            intent.AddFlags(ActivityFlags.NewTask);
            intent.SetDataAndType(contentUri, "application/pdf");

            Android.App.Application.Context.StartActivity(intent);
        }

        /// <summary>
        /// Takes the first two characters of the locale string, so "en_US" gives "en".
        /// </summary>
        public string? GetSystemLanguage() => Java.Util.Locale.Default.ToString()?[..2];

        /// <summary>
        /// Does nothing when the current activity doesn't implement IGlobalTouchSource; a null
        /// handler is passed on as is.
        /// </summary>
        public void SetGlobalTouchHandler(IGlobalTouchHandler? handler)
        {
            (CurrentActivity as IGlobalTouchSource)?.SetGlobalTouchHandler(handler);
        }

        /// <summary>
        /// Returns the lock as a plain object so shared code can hold it; it must be given back to
        /// MulticastRelease or multicast reception stays enabled. The Wi-Fi service is looked up on
        /// the application context (on an activity it leaks the activity before Android 7).
        /// </summary>
        public object MulticastAcquire()
        {
            var wifi = (WifiManager)Android.App.Application.Context.GetSystemService(Context.WifiService)!;
            var lck = wifi.CreateMulticastLock("SelmerelMulticastLock");

            lck!.Acquire();

            return lck;
        }

        /// <summary>
        /// Objects that aren't multicast locks are ignored, and an exception from Release is logged
        /// rather than thrown.
        /// </summary>
        public void MulticastRelease(object multicastLockObject)
        {
            try
            {
                (multicastLockObject as WifiManager.MulticastLock)?.Release();
            }
            catch (Exception x)
            {
                Logger.Error(TAG, x.Message);
            }
        }

        public bool IsLocationEnabled() => LocationManagerCompat.IsLocationEnabled(
            (LocationManager)CurrentActivity.GetSystemService(Context.LocationService)!);

        public void OpenDeviceSettingsLocation()
        {
            var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
            CurrentActivity.StartActivity(intent);
        }

        public SelmerelAlert CreateAlert(SelmerelAlertStyle style, string caller)
        {
            var alert = new SelmerelAlert_android(style, caller);
            return alert;
        }

        public bool IsIOSApplicationOnMac() => false;

        public string? GetDeviceInternetAddress()
        {
            var networkAddress = ((WifiManager)Android.App.Application.Context.GetSystemService(Context.WifiService)!).ConnectionInfo!.IpAddress;
            return networkAddress == 0 ? null : Android.Text.Format.Formatter.FormatIpAddress(networkAddress);
        }

        /// <summary>
        /// BLE is reported as supported from API level 23 up.
        /// </summary>
        public bool IsBleSupported() => (int)Build.VERSION.SdkInt >= 23;

        public async Task<Size> GetResizedImage(string source, int compression, string destination)
        {
            var bitmap = await BitmapFactory.DecodeFileAsync(source);
            if (bitmap is null) return Size.Empty;

            // The file stream is disposed before the bounds are read back, so the JPEG is fully
            // written first.
            var ms = new FileStream(destination, FileMode.Create, FileAccess.Write);
            try
            {
                // Compression is passed as the JPEG quality; a failed decode or compress returns
                // Size.Empty.
                var result = await bitmap.CompressAsync(Bitmap.CompressFormat.Jpeg!, compression, ms);
                if (!result) return Size.Empty;}
            finally
            {
                await ms.DisposeAsync();
            }

            using var options = new BitmapFactory.Options();
            // Bounds-only decoding fills OutWidth and OutHeight without loading pixels.
            options.InJustDecodeBounds = true;
            await BitmapFactory.DecodeFileAsync(destination, options);
            return new Size(options.OutWidth, options.OutHeight);
        }

        public Task<bool> WifiConnect(string ssid, string password, CancellationToken token)
        {
            return SelmerelWifiManagerTools.Connect(ssid, password, token);
        }

        public Task<string?> WifiGetCurrentNetwork(CancellationToken token)
        {
            return SelmerelWifiManagerTools.GetCurrentNetwork();
        }

        public async Task<IEnumerable<string>?> WifiScanAvailableNetworks(CancellationToken token)
        {
            // Each scan uses a new SelmerelWifiManagerTools instance.
            var wifiManager = new SelmerelWifiManagerTools();

            var available = await wifiManager.StartScan(token);

            return available;
        }

        public async Task<bool> WifiDisconnect(CancellationToken token)
        {
            return await SelmerelWifiManagerTools.Disconnect(token);
        }

        public void PlaySound(string name, Stream stream)
        {
            var filename = SelmerelFileTools.SoundsDirectory;

            if (!Directory.Exists(filename))
            {
                Directory.CreateDirectory(filename);
            }

            // The stream is written to the sounds directory under name, replacing any file with
            // that name, and is played from there.
            filename = System.IO.Path.Combine(filename, name);

            using (var fileStream = System.IO.File.Create(filename))
            {
                stream.CopyTo(fileStream);
            }

            var mp = new MediaPlayer();
            try
            {
                mp.SetDataSource(filename);
            }
            catch
            {
                // If the plain path is rejected, it is retried as an encoded URI through the
                // application context; a second failure is swallowed.
                try
                {
                    var context = Android.App.Application.Context;
                    var uri = Android.Net.Uri.Parse(Android.Net.Uri.Encode(filename));
                    mp.SetDataSource(context!, uri!);
                }
                catch
                {
                }
            }
            mp.Prepare();
            // Prepare is synchronous, so playback starts only once the file is loaded.
            mp.Start();
        }
    }
}
