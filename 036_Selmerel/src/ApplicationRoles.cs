/// <summary>
/// Holds one role name constant, matched as an exact string.
/// </summary>
public static class ApplicationRoles
{
    public const string ServiceAccess = "Service.Access";
}
