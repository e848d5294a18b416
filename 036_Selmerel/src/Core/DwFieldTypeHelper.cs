/*
 * Lists which data-warehouse field roles a column of a given data type may take, and which roles
 * need a default value. Each data type adds its own roles in front of a shared SCD list, and a
 * flag can leave the SCD 3 and 6 roles out of that shared list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core
{
    public static class DwFieldTypeHelper
    {
        // Fields that are always applicable for any data type
        public static readonly DwFieldType[] AlwaysApplicable = new[]
        {
            DwFieldType.NotUsed,
            DwFieldType.Scd1,
            DwFieldType.Scd1Current,
            DwFieldType.Scd2,

            DwFieldType.Scd6Current, DwFieldType.Scd6Previous,
            DwFieldType.Scd3Current, DwFieldType.Scd3Original
        };

        // Fields that are always applicable for any data type but exclude SCD Type 3, 6
        public static readonly DwFieldType[] AlwaysApplicableExcludingSCD3and6 = new[]
        {
            DwFieldType.NotUsed,
            DwFieldType.Scd1,
            DwFieldType.Scd1Current,
            DwFieldType.Scd2
        };

        /// <summary>
        /// Gets the applicable DW field types based on the specified data type.
        /// </summary>
        /// <param name="dataType">The data type for which to retrieve applicable field types.</param>
        /// <param name="excludeSCD3and6">Exclude the special/special case SCD Field Types</param>
        public static IEnumerable<DwFieldType> GetApplicableFieldTypes(DataType dataType, bool excludeSCD3and6 = false)
        {
            // Picks the shared tail: four roles when excluding SCD 3 and 6, otherwise eight.
            var specialRules = excludeSCD3and6 ? AlwaysApplicableExcludingSCD3and6 : AlwaysApplicable;

            // Type-specific roles come first, then the shared ones. For example, Integer yields 6
            // + 8 = 14 roles, or 6 + 4 = 10 with the flag set. Date and DateTimeWithOffset both
            // yield 7 + 8 = 15. Real and any unlisted type get only the shared list, returned as
            // the static array itself. Concat is lazy, so the sequences are built only when
            // enumerated.
            return dataType switch
            {
                DataType.Integer => new[]
                {
                    DwFieldType.BusinessKey,
                    DwFieldType.WhetherActive,
                    DwFieldType.SurrogateKey,
                    DwFieldType.VersionNumber,
                    DwFieldType.PreviousSurrogateKey,
                    DwFieldType.PlaceHolderDimension
                }.Concat(specialRules),

                DataType.Real => specialRules,

                DataType.Boolean => new[]
                {
                    DwFieldType.WhetherActive,
                    DwFieldType.PlaceHolderDimension
                }.Concat(specialRules),

                DataType.String => new[]
                {
                    DwFieldType.BusinessKey
                }.Concat(specialRules),

                DataType.Date => new[]
                {
                    DwFieldType.EffectiveDate,
                    DwFieldType.EffectiveDateWithDefault,
                    DwFieldType.ExpirationDate,
                    DwFieldType.CreateDtTm,
                    DwFieldType.UpdateDtTm,
                    DwFieldType.Scd1Change,
                    DwFieldType.Scd2Change
                }.Concat(specialRules),

                DataType.DateTimeWithOffset => new[]
                {
                    DwFieldType.EffectiveDate,
                    DwFieldType.EffectiveDateWithDefault,
                    DwFieldType.ExpirationDate,
                    DwFieldType.CreateDtTm,
                    DwFieldType.UpdateDtTm,
                    DwFieldType.Scd1Change,
                    DwFieldType.Scd2Change
                }.Concat(specialRules),

                _ => specialRules
            };
        }

        /// <summary>
        /// True for NotUsed, Scd1, Scd1Current, Scd2 and NoUpdate, even though NoUpdate is in
        /// neither shared list. Every other role, including the SCD 3 and 6 ones, returns false.
        /// </summary>
        public static bool RequiresDefaultValue(DwFieldType fieldType) =>
            fieldType switch
            {
                DwFieldType.NotUsed => true,
                DwFieldType.Scd1 => true,
                DwFieldType.Scd1Current => true,
                DwFieldType.Scd2 => true,
                DwFieldType.NoUpdate => true,
                _ => false
            };
    }
}
