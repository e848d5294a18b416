public enum RoleType
{
    LorlaviaRole,
    ClientRole,
    CloudPortalRole,
    Static,
    ApiProduct,
    BuiltIn,
    Admin,
    Client,
    Internal,
    Regular,
    System
}
