// Stand-in for Mono.Android's Android.Graphics, Android.Media, Android.Locations, Android.Provider,
// Android.Text.Format and Android.Util, written from the calls of JaldaLin's Android-only files. There is no phone on
// this host: no image codec (BitmapFactory decodes nothing, as Android does for a file it cannot read), no audio
// output, no location service.
using System;
using System.Threading.Tasks;

namespace Android.Graphics
{
    public readonly struct Color
    {
        public Color(int argb)
        {
            ToArgb = argb;
        }

        public int ToArgb { get; }

        public static Color Transparent => new Color(0);
        public static Color White => new Color(unchecked((int) 0xFFFFFFFF));
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
    }

    public sealed class Typeface : Java.Lang.Object
    {
        private Typeface()
        {
        }

        public static Typeface Default { get; } = new Typeface();
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        private Bitmap()
        {
        }

        public Task<bool> CompressAsync(CompressFormat format, int quality, System.IO.Stream stream) => Task.FromResult(false);

        public sealed class CompressFormat : Java.Lang.Object
        {
            private CompressFormat()
            {
            }

            public static CompressFormat Jpeg { get; } = new CompressFormat();
        }
    }

    public static class BitmapFactory
    {
        /// <summary>No image codec on this host: nothing is decoded.</summary>
        public static Task<Bitmap> DecodeFileAsync(string pathName) => Task.FromResult<Bitmap>(null);

        public static Task<Bitmap> DecodeFileAsync(string pathName, Options opts) => Task.FromResult<Bitmap>(null);

        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int OutWidth { get; set; } = -1;
            public int OutHeight { get; set; } = -1;
        }
    }
}

namespace Android.Media
{
    /// <summary>Plays a sound file; there is no audio output on this host, so Prepare fails.</summary>
    public class MediaPlayer : Java.Lang.Object
    {
        public string DataSource { get; private set; }

        public void SetDataSource(string path) => DataSource = path;

        public void SetDataSource(Android.Content.Context context, Android.Net.Uri uri) => DataSource = uri.ToString();

        public void Prepare() => throw new Java.IO.IOException("no audio output on this host");

        public void Start()
        {
        }
    }
}

namespace Android.Locations
{
    public sealed class LocationManager : Java.Lang.Object
    {
        private LocationManager()
        {
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }
}

namespace Android.Text.Format
{
    public static class Formatter
    {
        /// <summary>An IPv4 address held little-endian in an int, as dotted text.</summary>
        public static string FormatIpAddress(int ipv4Address) =>
            $"{ipv4Address & 0xFF}.{(ipv4Address >> 8) & 0xFF}.{(ipv4Address >> 16) & 0xFF}.{(ipv4Address >> 24) & 0xFF}";
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>Pixels per density-independent pixel: 1, the baseline (mdpi) density, as there is no screen.</summary>
        public float Density { get; set; } = 1f;
    }

    public static class Log
    {
        public static int Warn(string tag, Java.Lang.Throwable tr)
        {
            Console.Error.WriteLine($"W/{tag}: {tr}");
            return 0;
        }
    }
}
