/// <summary>
/// Policy name constants for the cloud portal; each value is a distinct string, so checks must use
/// the exact text.
/// </summary>
public static class PortalPolicy
{
    public const string Admin = "CloudPortalAdminPolicy";
    public const string User = "CloudPortalUserPolicy";
    public const string AdminOrRoot = "CloudPortalAdminOrRootPolicy";
    public const string Root = "CloudPortalRootPolicy";
    public const string SuperAdmin = "CloudPortalSuperAdminPolicy";
    public const string AllUsers = "CloudPortalAllUsers";
}
