/*
 * Filter for Registration rows: an exact serial-number match plus an inclusive ValidUntil range
 * from FromDate to ToDate.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Licensing
{
    [Serializable]
    [PersistableTable(TableName = "Registration")]
    public class RegistrationFilter : PersistableFilterBase
    {
        /// <summary>
        /// The column is named through PersistableColumn rather than through ColumnName on the
        /// filter attribute, unlike the two date bounds below.
        /// </summary>
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        [PersistableColumn(ColumnName = "SerialNumber")]
        public String SerialNumber { get; set; }

        [PersistableFilterColumn(ColumnName = "ValidUntil", Operator = FilterOperator.GreaterThanEqual)]
        public DateTime? FromDate { get; set; }

        [PersistableFilterColumn(ColumnName = "ValidUntil", Operator = FilterOperator.LessThanEqual)]
        public DateTime? ToDate { get; set; }
    }
}
