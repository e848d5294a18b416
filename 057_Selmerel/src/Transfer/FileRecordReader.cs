/*
 * Runs a two-stage pipeline over a FileReader. One long-running task reads raw records into a
 * parser queue, and a second passes each one through the reader's ProcessRecord and into a result
 * queue. GetNextRecord takes from that result queue on the caller's thread. Both queues are
 * bounded at 200, so a slow consumer stalls the stages behind it. A null in the result queue marks
 * end of data, and the token captured in OnInitialize lets every blocking call stop on
 * cancellation.
 */
using Selmerel.Core;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.Transfer;

internal class FileRecordReader : ProcessorBase
{
    private readonly BlockingCollection<RecordObject> ParserQueue = new BlockingCollection<RecordObject>(200);
    private readonly BlockingCollection<RecordObject> ResultQueue = new BlockingCollection<RecordObject>(200);
    private readonly FileReader _FileReader;
    private CancellationToken _Cancellation;
    private bool _Eof;
    /// <summary>
    /// Counts records queued for parsing that have not yet finished ProcessRecord.
    /// </summary>
    private int RecordsInProcess;

    public FileRecordReader(FileReader reader, IFlowRuntimeContext context)
    {
        Context = context;
        _FileReader = reader;
    }

    public RecordObject GetNextRecord()
    {
        if (_Eof || IsTerminating)
        {
            return null;
        }

        try
        {
            // take record from queue
            var ro = ResultQueue.Take(_Cancellation);
            // A null taken here is the end marker from AddNullRecord; setting _Eof makes later
            // calls return null without blocking.
            if (ro != null)
            {
                return ro;
            }

            _Eof = true;
        }
        catch (OperationCanceledException)
        {
            _Eof = true;
        }
        catch (InvalidOperationException)
        {
            // do nothing;
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }

        // After an InvalidOperationException, which Take throws once the queue is completed and
        // empty, null is returned without setting _Eof.
        return null;
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        _Cancellation = Context.CancellationToken;
    }

    protected override void OnStart()
    {
        // Setup reader thread
        Task.Factory.StartNew(_ => { StartReading(); }, Context.CancellationToken, TaskCreationOptions.LongRunning);

        // Setup parser thread
        Task.Factory.StartNew(_ => { StartParsing(); }, Context.CancellationToken, TaskCreationOptions.LongRunning);
    }

    /// <summary>
    /// The loop ends once the reader task completes the parser queue and the queue drains; the
    /// finally block then posts the end marker, even after an error.
    /// </summary>
    private void StartParsing()
    {
        var bc = ParserQueue;

        try
        {
            // will exit when the parser queue is closed.
            foreach (var ro in bc.GetConsumingEnumerable(_Cancellation))
            {
                // parse record
                ProcessRecord(ro);

                // and then add to results queue
                ResultQueue.Add(ro, _Cancellation);
            }
        }
        catch (OperationCanceledException)
        {
            // do nothing;
        }
        catch (InvalidOperationException)
        {
            // do nothing;
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
        finally
        {
            AddNullRecord();
        }
    }

    private void AddNullRecord()
    {
        try
        {
            // If the queue is already completed or the token is cancelled, the marker cannot be
            // added and the exception is swallowed.
            ResultQueue.Add(null, _Cancellation);
        }
        catch (OperationCanceledException)
        {
            // do nothing
        }
        catch (InvalidOperationException)
        {
            // do nothing
        }
    }

    private void StartReading()
    {
        var bc = ParserQueue;

        try
        {
            while (true)
            {
                // read from the file
                var ro = ReadFromFile();

                // EOF?
                if (ro == null) break;

                // Add the record to the  queue for parsing
                bc.Add(ro, _Cancellation);
                Interlocked.Increment(ref RecordsInProcess);
            }
        }
        catch (OperationCanceledException)
        {
            // do nothing;
        }
        catch (InvalidOperationException)
        {
            // do nothing;
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
        finally
        {
            // Completing the queue lets the parser's consuming loop finish after the last record.
            bc.CompleteAdding();
        }
    }

    /// <summary>
    /// Cancellation and TransferRecordException are swallowed, so the record still moves on to the
    /// result queue; any other exception ends the parsing loop.
    /// </summary>
    private void ProcessRecord(object state)
    {
        var ro = (Record)state;

        // Parse record
        try
        {
            _FileReader.ProcessRecord(ro);
        }
        catch (OperationCanceledException)
        {
            //do nothing
        }
        catch (TransferRecordException)
        {
            // Already handled, do nothing
        }
        finally
        {
            Interlocked.Decrement(ref RecordsInProcess);
        }
    }

    private Record ReadFromFile()
    {
        try
        {
            // Polls every 10 ms until a reader is present or cancellation is requested.
            while (_FileReader == null && !_Cancellation.IsCancellationRequested)
            {
                System.Threading.Thread.Sleep(10);
            }

            return _FileReader?.ReadFromFile();
        }
        catch (ReaderRecordException rrEX)
        {
            // A record that failed to read is carried by the exception and converted with the
            // layout, so it continues down the pipeline instead of ending reading.
            return rrEX.RecordObject.ConvertToRecord(_FileReader?.Layout);
        }
    }

    protected override void OnClose()
    {
        // Completing both queues wakes any blocked Take or Add with an InvalidOperationException,
        // which every stage catches and treats as a quiet end.
        ParserQueue.CompleteAdding();
        ResultQueue.CompleteAdding();

        base.OnClose();
    }
}
