/*
 * Handles URLs the app is opened with. App and player deep links go to the blackout, player, tool
 * or extras handlers, and any URL they do not claim is treated as a file to import. The file is
 * copied into the cache directory and imported from there, then the importer is asked to check for
 * imports. OpenUrl returns false only when an argument is null; a failure during handling breaks
 * into the debugger and still returns true.
 */
namespace JaldaLin;

using System;
using System.IO;

public static class DeepLinkParser
{
    public static bool OpenUrl(string urlAbsoluteString, string urlPath)
    {
        try
        {
            if (urlAbsoluteString == null || urlPath == null)
            {
                System.Diagnostics.Debugger.Break();
                return false;
            }
            // Only a true result stops here; a scheme link whose module returns false, such as
            // blackout, continues into the file import below.
            if (OnOpenUrl(urlAbsoluteString))
            {
                return true;
            }
            var fileName = Path.GetFileName(urlPath);
            var tmp = Path.Combine(Microsoft.Maui.Storage.FileSystem.CacheDirectory, fileName);
            // The old cached copy is deleted first, because File.Copy without overwrite throws if
            // the target exists.
            if (File.Exists(tmp))
                File.Delete(tmp);
            File.Copy(urlPath, tmp);
            using (var fileStream = File.Open(tmp, FileMode.Open))
            {
                SelmerelContainer.Current.Resolve<IImporter>().ImportStream(fileStream);
            }
            SelmerelContainer.Current.Resolve<IImporter>().CheckForImport("DeepLinkParser.OpenUrl");
        }
        catch (Exception)
        {
            System.Diagnostics.Debugger.Break();
        }
        return true;
    }

    private static bool OnOpenUrl(string url)
    {
        // The scheme depends on IsNext, and player links are accepted only when IsNext is true.
        string URL_SCHEMA = SystemInfo.Current.IsNext ? "asteranext://" : "jaldalin://";
        if (url == null)
        {
            return false;
        }

        bool result = false;
        if (url.StartsWith(URL_SCHEMA))
        {
            url = url.Remove(0, URL_SCHEMA.Length);
            result = OnAppDeepLink(url);
        }
        else if (url.StartsWith("asteraplayer://") && SystemInfo.Current.IsNext)
        {
            url = url.Remove(0, "asteraplayer://".Length);
            result = OnPlayerDeepLink(url);
        }
        return result;
    }

    private static bool OnAppDeepLink(string url)
    {
        // Expects module?data; without a '?' the index into split throws, and OpenUrl catches it.
        var split = url.Split('?');
        var module = split[0];
        var data = split[1];
        // The blackout modules run their action but fall through to return false.
        if (module == "blackout")
        {
            Blackout.ProcessBlackoutUrl(data, blackoutLight: false);
        }
        else if (module == "blackout-light")
        {
            Blackout.ProcessBlackoutUrl(data, blackoutLight: true);
        }

        if (SystemInfo.Current.IsNext)
        {
            if (module == "player")
            {
                AppNavigation.Current.StartPlayer(data, true);
                return true;
            }
            if (module == "scantool")
            {
                AppNavigation.Current.StartTool(data);
                return true;
            }
            if (module == "extras")
            {
                // Any data other than exactly "enable" turns both extras off, and ReloadData then
                // tells listeners to reload.
                bool enable = data == "enable";
                SelmerelPref.extras_player = enable;
                SelmerelPref.extras_tool = enable;
                SelmerelMessaging.Current.Send(new Messages.ReloadData());
                return true;
            }
        }
        return false;
    }

    private static bool OnPlayerDeepLink(string url)
    {
        AppNavigation.Current.StartPlayer(url, true);
        return true;
    }
}
