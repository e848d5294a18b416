/*
 * Spreads records across several indexed record writers, each with its own temporary file, and
 * stores in each key which writer and offset hold the record. Initialize, close and terminate are
 * passed to every writer, and writes are refused until initialize has run. Errors raised by any
 * writer are re-raised by the set.
 */
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

/// <summary>
/// Manages a set of IndexedRecordWriters that will be used to simulate a higher I/O rate than
/// can be achieved using a single writer.
/// </summary>
internal class IndexedRecordWriterSet : ProcessorBase
{
    private readonly IndexedRecordWriter[] Writers;

    public IndexedRecordWriterSet(string name, int itemCount, IFlowRuntimeContext context)
    {
        Context     = context;
        Name        = name;
        Writers     = new IndexedRecordWriter[itemCount];

        for (int i = 0; i < itemCount; i++)
        {
            // Caps the name at 150 characters before the suffix is added; every writer in the set
            // gets the same prefix.
            var truncatedName = name.Length > 150 ? name.Left(150) : name;

            Writers[i] = new(GetTempFileName(truncatedName + '_' + Localizable.Strings.IndexedRecordWriterSet));
            Writers[i].UnhandledException += IndexedRecordWriterSet_UnhandledException;
        }
    }

    /// <summary>
    /// Paths are in writer order, so FilePaths[key.WriterIndex] names the file that holds a record.
    /// </summary>
    public string[] FilePaths
    {
        get
        {
            var filePaths = new string[Writers.Length];

            for (int i = 0; i < Writers.Length; i++)
            {
                filePaths[i] = Writers[i].FilePath;
            }

            return filePaths;
        }
    }

    private void IndexedRecordWriterSet_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e);
    }

    private bool _IsOpen;
    private int  _NextWriter;

    public void Write(RecordObject record, ObjectKey key)
    {
        if (!_IsOpen)
        {
            throw new TransferException($"{Name} : Attempt to write to an unopened indexed record writer set.");
        }

        // Interlocked.Increment gives each concurrent caller a distinct value, so writers are
        // picked round-robin without a lock. The uint casts keep the index non-negative after the
        // counter wraps past int.MaxValue; with 3 writers the first calls get 1, 2, 0.
        int next = Interlocked.Increment(ref _NextWriter);
        key.WriterIndex  = (int)((uint)next % (uint)Writers.Length);
        key.RecordOffset = Writers[key.WriterIndex].WriteIndexedRecord(record);
    }

    protected override void OnInitialize()
    {
        foreach (IndexedRecordWriter writer in Writers)
        {
            writer.Initialize();
        }

        _IsOpen = true;
    }

    protected override void OnClose()
    {
        foreach (IndexedRecordWriter writer in Writers)
        {
            writer.Close();
        }

        _IsOpen = false;
    }

    protected override void OnTerminate()
    {
        foreach (IndexedRecordWriter writer in Writers)
        {
            writer.Terminate();
        }

        // Files are deleted only on terminate; Close leaves them in place for reading back.
        DeleteFiles();

        _IsOpen = false;
    }

    internal void DeleteFiles()
    {
        foreach (IndexedRecordWriter writer in Writers)
        {
            writer.DeleteFile();
        }
    }
}
