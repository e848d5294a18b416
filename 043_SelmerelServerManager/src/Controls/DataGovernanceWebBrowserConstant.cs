/*
 * Builds the data governance web application URLs from the host of the currently connected server,
 * and holds the key names the browser windows use in local storage. Each URL property is the base
 * address from GetDataGovernanceUrl plus a fixed path segment.
 */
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
        // new Uri throws if CurrentServerUri is not a valid absolute URI, and that exception then
        // reaches whoever read a URL property.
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
    /// These static properties are computed on each read, so they follow the current server's host.
    /// </summary>
    public static string DataArtifactOverviewUrl => WebApplicationServer + "overview/";
    /// <summary>
    /// The overview, request access, profile and quality URLs end with a slash and the others do
    /// not, so text appended to the first four lands as a further path segment.
    /// </summary>
    public static string DataArtifactRequestAccessUrl => WebApplicationServer + "requestaccess/";
    public static string DataProfileUrl => WebApplicationServer + "profile/";
    public static string DataQualityUrl => WebApplicationServer + "quality/";
    public static string GlossaryUrl => WebApplicationServer + "tags";
    public static string SchedulerUrl => WebApplicationServer + "scheduler";
    public static string AllRequestUrl => WebApplicationServer + "allrequests";
    public static string GovernanceHomeUrl => WebApplicationServer + "home";
    public static string LineageAndImpactUrl => WebApplicationServer + "lineageimpact";

    #endregion
}
