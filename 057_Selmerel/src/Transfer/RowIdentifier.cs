/*
 * Ways to identify current rows; CurrentRecordDesignator is zero and the default, not None, which
 * is value 5.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public enum RowIdentifier
    {
        [EnumDescription("Current Record Designator")]
        CurrentRecordDesignator,

        [EnumDescription("Version Number")]
        VersionNumber,

        [EnumDescription("Effective Date")]
        EffectiveDate,

        [EnumDescription("Expiry Date")]
        ExpiryDate,

        [EnumDescription("Effective Expiration Range")]
        EffectiveExpirationRange,

        [EnumDescription("None")]
        None,
        /// <summary>
        /// ActiveYear, value 6, carries no EnumDescription, unlike the members above it.
        /// </summary>
        ActiveYear,
    }
}
