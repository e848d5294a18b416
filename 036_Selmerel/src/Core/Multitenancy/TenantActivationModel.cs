/*
 * Carries an activation key, code and subdomain as plain settable strings.
 */
namespace Selmerel.Core.Multitenancy
{
    public class TenantActivationModel
    {
        public string Key { get; set; }
        public string ActivationCode { get; set; }
        public string Subdomain { get; set; }
    }
}
