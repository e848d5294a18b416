using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

/// <summary>
/// Internal marker that exposes only the action name of a start action.
/// </summary>
internal interface IStartRestExpressionOptimization
{
    string ActionName { get; }
}

/// <summary>
/// Members for etag handling on records that are retrieved or updated.
/// </summary>
public interface ISupportsEtags
{
    /// <summary>
    /// Indicates whether to copy etags from endpoint response headers to Flow Designer record.
    /// </summary>
    public bool EnableEtags { get; set; }

    /// <summary>
    /// Both flags have setters, so a record can be marked as retrieving and updating at the same
    /// time.
    /// </summary>
    public bool IsRetrieving { get; set; }
    public bool IsUpdating { get; set; }
}

/// <summary>
/// Describes REST redirect behavior
/// </summary>
public interface ISupportsRedirects
{
    /// <summary>
    /// FollowRedirects turns redirects on; RedirectLimit caps how many are followed in one call.
    /// </summary>
    public bool FollowRedirects { get; set; }
    /// <summary>
    /// Decides whether authentication info may be carried along when a redirect is followed.
    /// </summary>
    public bool CanRedirectWithAuthInfo { get; set; }
    public int RedirectLimit { get; set; }
}

/// <summary>
/// Publishing-side REST layout; the request body lives in BodyLayout rather than RequestLayout as
/// on the client.
/// </summary>
public interface IRestPublishingLayout : IRestLayout, IRestProperties, INamed
{
    /// <summary>
    /// Additional layout to specify request body. Allocated by layout cache
    /// </summary>
    public BaseLayout? BodyLayout { get; set; }

    /// <summary>
    /// Both builders default to forceRebuild true, as on the client layout.
    /// </summary>
    void BuildInputLayout(bool forceRebuild = true);
    void BuildOutputLayout(bool forceRebuild = true);
}
