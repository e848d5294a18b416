/*
 * Carries user, organization and key strings plus a RestartTenant flag, all unvalidated.
 */
namespace Selmerel.Core;

public class LicenseKeyRegistrationModel
{
    public string User { get; set; }

    public string Organization { get; set; }

    public string Key { get; set; }

    public bool RestartTenant { get; set; }
}
