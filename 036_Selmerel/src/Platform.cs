public enum Platform
{
    Lorlavia,
    DeveloperPortal,
    SelfServicePortal,
    TenantManagementPortal
}
