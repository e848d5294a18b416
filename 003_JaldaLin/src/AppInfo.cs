using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace JaldaLin
{
    public static class AppInfo // Get App Version, Build Date from Assembly.
    {
        const string JaldaLin = nameof(JaldaLin);
        const string SelmerelNext = nameof(SelmerelNext);

        private static string GetBuildDate()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            DateTime buildDate = new DateTime(2000, 1, 1);
            buildDate = buildDate.AddDays(version.Build);
            buildDate = buildDate.AddSeconds(version.Revision * 2);
            return buildDate.ToString("(dd/MM/yyyy HH:mm)", Localization.CurrentCulture);
        }

        public static string GetAppVersionString(bool isShort = false)
        {
            string buildDate = GetBuildDate();
            var info = SystemInfo.Current;

            string rel =
#if DEBUG
                "dbg"
#else
                "rel"
#endif
;
            _ = Environment.Version;

            string netruntime = RuntimeInformation.FrameworkDescription;

            if (isShort)
            {
                if (info.DeveloperMode)
                    return $"V{info.AppVersion}-{info.AppBuild}";
                else
                    return $"V{info.AppVersion}";
            }
            return $"V{info.AppVersion}-{info.AppBuild} {rel} {netruntime} MAUI {info.MauiVersion} {buildDate}";
        }

        static bool IsNext => SystemInfo.Current.IsNext;

        public static string AppName =>
            IsNext ? SelmerelNext
                   : AppInfo.JaldaLin;

        public static string AppNameLong
        {
            get
            {
                var info = SystemInfo.Current;
                if (info.DeveloperMode)
                    return $"{AppName} V{info.AppVersion}-{info.AppBuild}";
                else
                    return AppName;
            }
        }

        public static string ToNext(this string s)
        {
            if (IsNext)
                return s.Replace(AppInfo.JaldaLin, SelmerelNext);
            return s;
        }
    }

}
