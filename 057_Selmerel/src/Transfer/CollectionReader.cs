using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.Transfer;

internal class CollectionReader : BaseReader
{
    private readonly IEnumerable<RecordObject> _RecordEnumerator;

    private bool _Eof;
    private IEnumerator<RecordObject> Enumerator;

    public CollectionReader(IEnumerable<RecordObject> recordList)
    {
        _RecordEnumerator = recordList;
        Enumerator = _RecordEnumerator.GetEnumerator();
    }

    public override void Open()
    {
        _IsOpen = true;
    }

    /// <summary>
    /// Closing disposes the reader, which disposes the source collection if it is disposable.
    /// </summary>
    protected override void OnClose()
    {
        base.Dispose();
    }

    protected override RecordObject ReadNextRecord()
    {
        RecordObject record = ProcessRecordObject();
        return record;
    }

    /// <summary>
    /// Reaching the end returns null once and resets the enumerator, so the next read starts again
    /// from the first record.
    /// </summary>
    private RecordObject ProcessRecordObject()
    {
        // for fuzzy/first match search reader, matching wild card returns EOF even when scanning the entire cached records
        // this is causing the system to stuck on endless loop
        // just reset the enumerator every after read

        if (Enumerator.MoveNext())
        {
            return Enumerator.Current;
        }
        else
        {
            Enumerator = _RecordEnumerator.GetEnumerator();
            return null;
        }
        
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            (_RecordEnumerator as IDisposable)?.Dispose();
        }

        base.Dispose(disposing);
    }

}
