namespace Selmerel.TransferServiceSkeleton.Controllers
{
    /// <summary>
    /// Names of the authorization policies; each policy is registered under the name of its
    /// requirement type.
    /// </summary>
    public static class Policies
    {
        public const string SelmerelUserRequirement = "SelmerelUserRequirement";
        public const string BasicAuthRequirement = "BasicAuthRequirement";
        public const string TenantRequirement = "TenantRequirement";
    }
}
