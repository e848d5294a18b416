/*
 * Source read strategies for data model entity sync, where FullCopy is the default value 0.
 */
namespace Selmerel.Transfer;

public enum DataModelEntitySyncSourceType
{
    FullCopy,
    CdcAuditField,
    TriggerTable,
    Custom,
    ChangeTable,
    DifferentialSync,
}
