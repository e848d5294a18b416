/*
 * Carries the primary and secondary records of a reconcile step along with its result. The lists
 * start empty, so the single-record constructor appends one record to each, while the list
 * constructor replaces them.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

[Serializable]
class ReconcileEventArgs : EventArgs
{
    public ReconcileResult Result;
    public RecordList PrimaryRecords = new RecordList();
    public RecordList SecondaryRecords = new RecordList();

    public ReconcileEventArgs() { }

    public ReconcileEventArgs(RecordList primaryRecords, RecordList secondaryRecords)
    {
        PrimaryRecords = primaryRecords;
        SecondaryRecords = secondaryRecords;
    }

    public ReconcileEventArgs(RecordObject primaryRecord, RecordObject secondaryRecord, MessageItemList messages, ReconcileResult result)
    {
        PrimaryRecords.Add(primaryRecord);
        SecondaryRecords.Add(secondaryRecord);
        Result = result;
    }
}
