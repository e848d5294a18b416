// Stand-in for the Android-only parts of the .NET MAUI and Android build that JaldaLin's Android-only files call:
// Microsoft.Maui.ApplicationModel.Platform.CurrentActivity (MAUI Essentials on Android),
// Microsoft.Maui.Platform.ContextExtensions.FromPixels (MAUI Core on Android) and the resource designer
// class that the Android build generates. There is no phone on this host: no activity is current.

namespace Microsoft.Maui.ApplicationModel
{
    public static class AndroidPlatformStandIn
    {
        extension(Platform)
        {
            /// <summary>The activity in the foreground: none on this host.</summary>
            public static Android.App.Activity CurrentActivity => null;
        }
    }
}

namespace Microsoft.Maui.Platform
{
    public static class ContextExtensions
    {
        /// <summary>Device pixels to device-independent units.</summary>
        public static double FromPixels(this Android.Content.Context self, double pixels) =>
            pixels / self.Resources.DisplayMetrics.Density;
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    /// <summary>Resource ids of the Android build; this host builds no Android resources.</summary>
    public class Resource
    {
    }
}
