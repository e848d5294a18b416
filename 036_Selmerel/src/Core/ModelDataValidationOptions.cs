/*
 * Options for validating model data. The date window defaults to 1900-01-01 through 2100-01-01 and
 * referential integrity checks are on by default. The trace writer and session id are marked
 * IgnoreDataMember, so data contract serialization skips them.
 */
using System;
using System.Runtime.Serialization;

namespace Selmerel.Core
{
    [Serializable]
    public class ModelDataValidationOptions
    {
        public DateTime MinEffectiveDate { get; set; } = new DateTime(1900, 1, 1);

        public DateTime MaxExpiryDate { get; set; } = new DateTime(2100, 1, 1);

        public bool CheckReferentialIntegrity { get; set; } = true;

        public string DatabaseName { get; set; }

        [IgnoreDataMember] public IJobTraceWriter TraceWriter { get; set; }

        [IgnoreDataMember] public long TraceSessionId { get; set; } = 0;

        public ValidationMessageLevel MessageLevel { get; set; }

        /// <summary>
        /// These user bounds are separate properties with the same defaults as the bounds above.
        /// </summary>
        public DateTime MinEffectiveDateUser { get; set; } = new DateTime(1900, 1, 1);

        public DateTime MaxExpiryeDateUser { get; set; } = new DateTime(2100, 1, 1);
    }
}
