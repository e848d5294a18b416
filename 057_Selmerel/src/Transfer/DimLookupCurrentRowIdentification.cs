/*
 * How the current row of a dimension lookup is identified, where None is the default.
 */
namespace Selmerel.Transfer;

public enum DimLookupCurrentRowIdentification
{
    None,
    EffectiveDate,
    ExpirationDate,
    EffectiveExpiryDateRange,
    VersionNumber,
    ActiveRowFlag
}
