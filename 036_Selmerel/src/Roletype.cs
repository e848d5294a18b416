/// <summary>
/// Role categories; LorlaviaRole is 0 and the default value.
/// </summary>
public enum RoleType
{
    LorlaviaRole,
    ClientRole,
    CloudPortalRole,
    BuiltIn,
}
