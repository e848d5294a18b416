/*
 * Where incremental audit field values are kept: a file or the target database.
 */
namespace Selmerel.Transfer
{
    public enum IncrementalAuditFieldValueStore
    {
        File,
        TargetDatabase
    }
}
