public enum RoleType
{
    LorlaviaRole,
    ClientRole,
    CloudPortalRole,
    Static,
    ApiProduct,
    BuiltIn
}
