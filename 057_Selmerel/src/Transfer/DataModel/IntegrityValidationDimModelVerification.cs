/*
 * Holds the user-set lower effective-date and upper expiry-date bounds used in dimension
 * validation, exposed as date parameters at positions 7 and 8 with fixed defaults.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.DataModel
{
    public class IntegrityValidationDimModelVerification
    {
        [Parameterize(7, ValueType = ParameterValueType.Date, ParameterLabel = "Min Effective Date")]
        public DateTime MinEffectiveDateUser { get; set; } = new(1900, 1, 1);

        [Parameterize(8, ValueType = ParameterValueType.Date, ParameterLabel = "Max Expiry Date")]
        public DateTime MaxExpiryDateUser { get; set; } = new(2100, 1, 1);
    }
}
