/*
 * Read strategies, from a full load through trigger-based CDC; only the first four members carry
 * display descriptions.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public enum IncrementalReadStrategy
    {
        [EnumDescription("Full Load")]
        None,
        [EnumDescription("Incremental Load Based on Audit Fields")]
        AuditFields,
        [EnumDescription("Incremental Load")]
        ChangesSinceLastRead,
        [EnumDescription("Trigger based CDC")]
        TriggerCDC,
        /// <summary>
        /// Has no EnumDescription, unlike the members above it.
        /// </summary>
        AuditFieldWithoutFile,
        UseIncrementalReadFile
    }
}
