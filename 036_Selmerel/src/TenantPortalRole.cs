/// <summary>
/// Holds the single upper-case super admin role name.
/// </summary>
public static class TenantPortalRole
{
    public const string SuperAdmin = "SUPERADMIN";
}
