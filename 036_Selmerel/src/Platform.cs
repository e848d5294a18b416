public enum Platform
{
    Lorlavia,
    DeveloperPortal,
    SelfServicePortal,
    TenantManagementPortal,
    CloudPortal,
    SysAdmin,
    LandlordAdmin,
    SelmerelServerConsole,
    Web,

    // Another name under which callers refer to the platform above.

    Host = Web + 1
}
