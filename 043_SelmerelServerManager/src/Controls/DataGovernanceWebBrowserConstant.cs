using System;
using Selmerel.Core;

namespace Selmerel.ServerManager.Controls;

/// <summary>
/// This class defines constants
/// used by the data governance web browser windows
/// </summary>
public static class DataGovernanceWebBrowserConstant
{
    private static string WebApplicationServer => GetDataGovernanceUrl();

    private static string GetDataGovernanceUrl()
    {
        var currentServerUri = new Uri(JaldaLinContext.Client.Servers.CurrentServerUri);
        var dataGovernanceBaseUrl = "http://" + currentServerUri.Host + ":9462/";

        return dataGovernanceBaseUrl;
    }

    #region Constants Used for Browser Local Storage

    public static readonly string LocalStorageKeyUserName = "user_name";
    public static readonly string LocalStorageKeyUserRoles = "user_roles";
    public static readonly string LocalStorageKeyAccessToken = "access_token";
    public static readonly string LocalStorageKeyGlobalUri = "globalURI";
    public static readonly string LocalStorageKeyIsTimeOut = "isTimedOut";
    public static readonly string LocalStorageKeyIsLorlaviaDesktop = "isLorlaviaDesktop";

    #endregion


    #region Data Governance Web Site Uris

    /// <summary>
    /// These static fields are computed once, when the class is first used. If the current server
    /// changes later, they keep the old host; the property itself would give the new host on each
    /// read.
    /// </summary>
    public static readonly string DataArtifactOverviewUrl = WebApplicationServer + "overview/";
    public static readonly string DataArtifactRequestAccessUrl = WebApplicationServer + "requestaccess/";
    public static readonly string DataProfileUrl = WebApplicationServer + "profile/";
    public static readonly string DataQualityUrl = WebApplicationServer + "quality/";
    /// <summary>
    /// These addresses have no trailing slash, unlike the ones above, which end in '/' so that an
    /// id can be added after them.
    /// </summary>
    public static readonly string GlossaryUrl = WebApplicationServer + "tags";
    public static readonly string SchedulerUrl = WebApplicationServer + "scheduler";
    public static readonly string AllRequestUrl = WebApplicationServer + "allrequests";
    public static readonly string GovernanceHomeUrl = WebApplicationServer + "home";
    public static readonly string LineageAndImpactUrl = WebApplicationServer + "lineageimpact";

    #endregion
}
