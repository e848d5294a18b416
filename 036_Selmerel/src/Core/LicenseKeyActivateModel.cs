/*
 * Carries a key string and a RestartTenant flag, with no validation.
 */
namespace Selmerel.Core;

public class LicenseKeyActivateModel
{
    public string Key { get; set; }

    public bool RestartTenant { get; set; }
}
