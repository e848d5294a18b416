/*
 * Builds tracking server URLs from the stored host preference. It also builds the app and device
 * description object that tracking sends when a session starts.
 */
namespace JaldaLin;

public static class TiamatCommon
{
    public static string? GetUrl(string request)
    {
	    var host = SelmerelPref.tiamat_host;
	    
	    if (!string.IsNullOrEmpty(host))
	    {
		    return $"http://{host}/{request}";
	    }

	    return null;
    }

    public static object GetInfo()
    {
	    var device = SystemInfo.Current.IsIOS ? "ios" : "android";
	    var appType = SystemInfo.Current.IsNext ? "SelmerelNext" : "JaldaLin";

	    // Anonymous object whose property names become the JSON keys when TiamatTracking
	    // serializes it.
	    return new
	    {
		    AppID = Localization.Current.ID,
		    Device = device,
		    DeviceModel = SystemInfo.Current.DeviceName,
		    AppType = appType,
		    BuildNumber = SystemInfo.Current.AppBuild,
		    BuildName = SystemInfo.Current.AppVersion,
		    DeviceID = SystemInfo.Current.InstallationId,
		    UserDataConsent = SystemInfo.Current.IsOnline
	    };
    }
}
