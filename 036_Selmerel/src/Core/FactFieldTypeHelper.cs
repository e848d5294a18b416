using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core
{
    /// <summary>
    /// Lists the fact column roles each data type may take. The default role is allowed for every
    /// type.
    /// </summary>
    public static class FactFieldTypeHelper
    {
        // Fields that are always applicable for any data type
        public static readonly FactFieldType[] AlwaysApplicable =
        [
            default(FactFieldType),
        ];

        /// <summary>
        /// Gets the applicable Fact field types based on the specified data type.
        /// </summary>
        /// <param name="dataType">The data type for which to retrieve applicable field types.</param>
        public static IEnumerable<FactFieldType> GetApplicableFieldTypes(DataType dataType)
        {
            // Integer adds TxnDate, and Date adds TxnDate and CdcAudit. Every other type gets only
            // the default role.
            return dataType switch
            {
                DataType.Integer => AlwaysApplicable.Concat([FactFieldType.TxnDate]),
                DataType.Date => AlwaysApplicable.Concat([FactFieldType.TxnDate, FactFieldType.CdcAudit]),

                _ => AlwaysApplicable
            };
        }
    }
}
