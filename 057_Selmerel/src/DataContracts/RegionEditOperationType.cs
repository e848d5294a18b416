/*
 * Kinds of region edit: rename, line count, end type, collection type.
 */
namespace Selmerel.DataContracts;

public enum RegionEditOperationType
{
    Rename,
    ChangeLineCount,
    ChangeEndType,
    ChangeCollectionType,
}
