/*
 * Passes records to one or more database write strategies built by the owning writer. With a
 * writer count of one or less, a single strategy is used. Otherwise each Process call takes the
 * next strategy in round-robin order. Initialize builds the strategies, and Flush, Close and
 * Terminate are forwarded to them. Unhandled errors from the strategies are raised again as the
 * pool's own.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Threading;
using IDbConnection = System.Data.IDbConnection;

namespace Selmerel.Transfer;

internal class WriterPool : ProcessorBase
{
    private readonly CancellationTokenSource Cancel;
    private readonly IWriterWithStrategy Writer;
    private readonly List<IDbWriteStrategy> Writers = [];
    private readonly int WriterCount;
    /// <summary>
    /// Round-robin cursor, advanced on each Acquire in multi-strategy mode.
    /// </summary>
    private int NextIndex;
    /// <summary>
    /// Set only in single-strategy mode; when non-null it takes precedence over the list.
    /// </summary>
    private IDbWriteStrategy WriteStrategy;

    public WriterPool(string name, IFlowRuntimeContext context, IWriterWithStrategy writer, int writerCount)
    {
        Name = name;
        Writer = writer;
        WriterCount = writerCount;
        Context = context;
        Cancel = Context.CancellationTokenSource;
    }

    protected override void OnInitialize()
    {
        if (WriterCount <= 1 && WriteStrategy is null)
        {
            WriteStrategy = Writer.BuildDbWriteStrategy();
            WriteStrategy.UnhandledException += (_, info) => RaiseUnhandledException(info);
            WriteStrategy.Initialize();
            return;
        }

        for (int i = 0; i < WriterCount; i++)
        {
            IDbWriteStrategy strategy = Writer.BuildDbWriteStrategy();
            strategy.UnhandledException += (_, info) => RaiseUnhandledException(info);
            strategy.Initialize();
            Writers.Add(strategy);
        }
    }

    public IDbWriteStrategy Acquire()
    {
        if (WriteStrategy is not null)
        {
            return WriteStrategy;
        }

        // With three strategies, successive calls return indexes 0, 1, 2, 0 and so on.
        return Writers[NextIndex++ % Writers.Count];
    }

    public void Release(IDbWriteStrategy strategy)
    {
    }

    public void Process(RecordObject mapped, IDbConnection connection)
    {
        Process(new[] { mapped }, connection);
    }

    public void Process(IEnumerable<RecordObject> records, IDbConnection connection)
    {
        IDbWriteStrategy strategy = null;

        try
        {
            strategy = Acquire();
            // The connection is assigned for the batch and cleared after it.
            strategy.Connection = connection;
            strategy?.ExecuteDropCreateOrTruncate();

            foreach (RecordObject record in records)
            {
                strategy.Write(record);
            }

            strategy.Connection = null;
        }
        catch (WriterException ex)
        {
            // Writer errors are rewrapped, keeping the original as the inner exception, and
            // propagate.
            throw new WriterException(ex.Message, ex);
        }
        catch (WriterRecordException)
        {
            // Custom record exception
        }
        catch (Exception ex)
        {
            // Any other exception is reported through the pool's unhandled-exception event instead
            // of being thrown.
            RaiseUnhandledException(ex);
        }
        finally
        {
            if (strategy is not null && !Cancel.IsCancellationRequested)
            {
                Release(strategy);
            }
        }
    }

    public void Flush(IDbConnection connection = null)
    {
        // Nothing is flushed once termination has started.
        if (IsTerminating)
        {
            return;
        }

        if (WriteStrategy is not null)
        {
            WriteStrategy.Flush(connection);
            return;
        }

        foreach (IDbWriteStrategy writer in Writers)
        {
            writer.Flush(connection);
        }
    }

    protected override void OnClose()
    {
        WriteStrategy?.Close();

        // The list is cast to DbWriteStrategyBase to reach Close; OnTerminate does the same for
        // Terminate.
        foreach (DbWriteStrategyBase writer in Writers.Cast<DbWriteStrategyBase>())
        {
            writer.Close();
        }
    }

    protected override void OnTerminate()
    {
        WriteStrategy?.Terminate();

        foreach (DbWriteStrategyBase writer in Writers.Cast<DbWriteStrategyBase>())
        {
            writer.Terminate();
        }
    }
}
