using System.Collections.Concurrent;
using System.Threading;
using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Reads records from a blocking collection
/// </summary>
internal class AdoPassthruDataReader : AdoRecordReader
{
    /// <summary>
    /// Used to cancel waiting for buffered records
    /// </summary>
    private readonly CancellationTokenSource Cancel = JaldaLinContext.CreateTaskTokenSource();

    /// <summary>
    /// Received records are added to this buffer; if this buffer reaches the limit, add is blocked until removal.
    /// </summary>
    private readonly BlockingCollection<RecordObject> RecordBuffer = new BlockingCollection<RecordObject>(500);

    public AdoPassthruDataReader(DbLayoutField[] insertFields, IDbProvider provider) : base(insertFields, provider) {}

    /// <summary>
    /// Received count.
    /// </summary>
    public int RecordCount { get; private set; }

    /// <summary>
    /// Add received record to the buffer
    /// </summary>
    public void Add(RecordObject recordObject)
    {
        try
        {
            // The count rises before the add, so it includes records dropped because the buffer
            // was already closed.
            RecordCount++;
            // Blocks while 500 records are buffered, until the consumer takes one or Close cancels
            // the wait.
            RecordBuffer.Add(recordObject, Cancel.Token);
        }
        catch (InvalidOperationException) {} // buffer might be closed.
        catch (OperationCanceledException) {} // Adding a record to a buffer already closed.
    }

    /// <summary>
    /// Read the next record from the blocking
    /// </summary>
    protected override RecordObject GetNextRecord()
    {
        try
        {
            // Blocks until a record arrives; returning null tells Read that the data has ended.
            return RecordBuffer.Take(Cancel.Token);
        }
        catch (OperationCanceledException)
        {
            return null;
        }
        catch (InvalidOperationException)
        {
            return null; // Buffer has been marked as complete for adding.
        }
    }

    public override void Close()
    {
        base.Close();
        // Completing adding lets Take drain remaining records then fail, and cancelling wakes any
        // thread still blocked in Add or Take.
        RecordBuffer.CompleteAdding();          // Cause Add to fail and take to fail when buffer is empty
        Cancel.Cancel();
    }
}
