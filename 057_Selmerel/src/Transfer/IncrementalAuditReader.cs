using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Reads the rows whose incremental transfer field is greater than the value stored by the
/// previous run, and on close stores the greatest value read for the next run. A full load
/// ignores the stored value. A terminated read stores nothing.
/// </summary>
internal class IncrementalAuditReader : DbReader
{
    private readonly IncrementalFile _IncrementalFile;
    private readonly int _FieldIndex;
    private bool _Terminated;

    public IncrementalAuditReader(DbLayout layout, IFlowRuntimeContext context)
        : base(layout, context, null)
    {
        _IncrementalFile = new IncrementalFile(layout);
        _FieldIndex = string.IsNullOrEmpty(layout.ReaderOptions.IncrementalTransferFieldName)
            ? -1
            : layout.Fields.IndexOf(layout.ReaderOptions.IncrementalTransferFieldName);

        var lastValue = layout.ReaderOptions.PerformFullLoad ? null : _IncrementalFile.GetLastRunIncrementalFieldValue();
        LastRunIncrementalReadFieldValue = lastValue;
        // Without new rows the stored value is written back unchanged.
        _IncrementalFile.SetMaxIncrementalFieldValue(lastValue);
    }

    protected override RecordObject ReadNextRecord()
    {
        var record = base.ReadNextRecord();

        if (record != null && _FieldIndex >= 0)
            _IncrementalFile.TrackIncrementalFieldValue(record[_FieldIndex]);

        return record;
    }

    protected override void OnTerminate()
    {
        _Terminated = true;
        base.OnTerminate();
    }

    protected override void OnClose()
    {
        base.OnClose();

        if (!_Terminated)
            _IncrementalFile.Save();
    }
}
