/*
 * Values are explicit, 0 to 4, so stored numbers stay fixed even if members are reordered.
 */
namespace Selmerel.Core;

public enum LicenseCheckStatus
{
    Unknown = 0,
    Invalid = 1,
    Valid = 2,
    Expiring = 3,
    Expired = 4
}
