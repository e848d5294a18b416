/*
 * License state; NotChecked is 0 and so is the default before any check.
 */
namespace Selmerel.Core;

public enum LicenseStatus
{
    NotChecked,
    LicenseMissing,
    InvalidLicense,
    RestrictedTrial,
    UnrestrictedTrial,
    Unrestricted,
    Unregistered,
    Restricted,
    Expired,
}
