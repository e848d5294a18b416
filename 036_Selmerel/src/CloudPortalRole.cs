/// <summary>
/// Cloud portal role name constants, written in upper case.
/// </summary>
public static class CloudPortalRole
{
    public const string Admin = "ADMIN";
    public const string User = "USER";
}
