/*
 * Names of license-file settings, numbered 0 to 9 in order; the enum is not Flags, so each value
 * names one setting.
 */
namespace Selmerel.Core
{
    public enum LicenseFileSetting
    {
        AllowBetaFeatures,
        AllowEmbeddedServer,
        AllowLicensePicker,
        IsDevModeEnabled,
        IsNonProduction,
        IsOem,
        IsTrial,
        IsTimeLimit,
        IsOfflineKey,
        IsRestrictedTrial,
    }
}
