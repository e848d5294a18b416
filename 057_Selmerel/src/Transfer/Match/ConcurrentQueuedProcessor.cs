/*
 * Runs queued items through the abstract ProcessItem step, using either one consumer loop or a
 * parallel loop capped at a configured degree. Producers call Process, which blocks while the
 * bounded queue is full. OnStart drains the queue until adding completes or the token is
 * cancelled. RunTask processes each item and raises RecordProcessed. PendingCount is shared by all
 * threads: it rises on each add and falls when an item finishes or is discarded, which lets
 * OnClosing wait for outstanding work. OnTerminate cancels the token, and after that OnClosing
 * discards queued items instead of waiting for them to run.
 */
namespace Selmerel.Transfer.Match;

using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Selmerel.Core;

internal abstract class ConcurrentQueuedProcessor<T> : AsyncProcessorBase
{
    private readonly BlockingCollection<T> ItemQueue;
    private readonly int MaxConcurrentProcessors;
    /// <summary>
    /// Counts items accepted but not yet finished or discarded; producer, consumer and closing
    /// threads all touch it, so it only changes through Interlocked.
    /// </summary>
    private int PendingCount;
    private readonly CancellationTokenSource CancellationTokenSource = JaldaLinContext.CreateTaskTokenSource();

    internal event EventHandler<QueuedProcessorEventArgs<T>> RecordProcessed;

    protected ConcurrentQueuedProcessor(int maxQueueSize = 1000, int maxConcurrentProcessors = 1)
    {
        MaxConcurrentProcessors = maxConcurrentProcessors;
        // Bounded capacity: with the default 1000, the 1001st Add blocks until a consumer takes an
        // item.
        ItemQueue = new BlockingCollection<T>(maxQueueSize);
    }

    public void Process(T record)
    {
        try
        {
            // The count is raised before Add, so an item dropped by cancellation is
            // decremented again below.
            Interlocked.Increment(ref PendingCount);
            ItemQueue.Add(record, CancellationTokenSource.Token);
        }
        catch (OperationCanceledException)
        {
            Interlocked.Decrement(ref PendingCount);
        }
    }

    protected override void OnStart()
    {
        try
        {
            // With the default of 1 (or less), a plain foreach runs items one at a time, in queue
            // order, on the thread that called OnStart.
            if (MaxConcurrentProcessors > 1)
            {
                Parallel.ForEach(ItemQueue.GetConsumingEnumerable(CancellationTokenSource.Token),
                                 new ParallelOptions { MaxDegreeOfParallelism = MaxConcurrentProcessors },
                                 RunTask);
            }
            else
            {
                foreach (var inputRecord in ItemQueue.GetConsumingEnumerable(CancellationTokenSource.Token))
                {
                    RunTask(inputRecord);
                }
            }
        }
        catch (OperationCanceledException) { }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    private void RunTask(T inputRecord)
    {
        try
        {
            var resultRecord = ProcessItem(inputRecord);

            if (RecordProcessed != null)
            {
                var eventArgs = new QueuedProcessorEventArgs<T> { Item = inputRecord, Result = resultRecord };
                RecordProcessed(this, eventArgs);
            }
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
        finally
        {
            // Runs even when ProcessItem or an event handler throws, so OnClosing's wait loop can
            // still reach zero.
            Interlocked.Decrement(ref PendingCount);
        }
    }

    protected override void OnTerminate()
    {
        CancellationTokenSource.Cancel();
        base.OnTerminate();
    }

    protected override void OnClosing()
    {
        base.OnClosing();
        // Completing adding ends GetConsumingEnumerable once the queue is empty; after
        // cancellation the loop has already ended, so this step is skipped.
        if (!ItemQueue.IsAddingCompleted && !CancellationTokenSource.Token.IsCancellationRequested)
        {
            ItemQueue.CompleteAdding();
        }

        // Polls every 100 ms until every queued item has finished or, after cancellation, been discarded.
        while (PendingCount > 0)
        {
            if (CancellationTokenSource.Token.IsCancellationRequested)
            {
                // After cancellation the consumer no longer takes items, so leftovers are removed
                // and uncounted here; without this the wait would never end.
                while (ItemQueue.TryTake(out _))
                {
                    Interlocked.Decrement(ref PendingCount);
                }
            }
            Thread.Sleep(100);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        RaiseCompleted();
    }

    protected abstract object ProcessItem(T item);
}
