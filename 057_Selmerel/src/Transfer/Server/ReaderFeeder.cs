/*
 * Feeder whose records come from an IReader. The reader serves as Iterator, its unhandled
 * exceptions are re-raised by the feeder, and initialize, terminate and close are passed through
 * to it.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

class ReaderFeeder : RecordFeeder
{
    public ReaderFeeder(IReader reader, ITransferPipeline pipeline, IFlowRuntimeContext context)
        : base(pipeline, context)
    {
        // With a null reader the constructor stops early, leaving _Reader, Name and Iterator
        // unset.
        if (reader == null)
        {
            return;
        }

        _Reader = reader;
        Name = reader.Name;
        Iterator = reader;

        reader.UnhandledException += (_, info) => RaiseUnhandledException(info);
    }

    protected readonly IReader _Reader;

    protected override void OnInitialize()
    {
        // File readers are switched to sequential reading before Initialize.
        if (_Reader is FileReader fileReader)
        {
            fileReader.IsParallelReader = false;
        }
        
        _Reader.Initialize();
        Iterator = _Reader;
    }

    protected override void OnTerminate()
    {
        _Reader?.Terminate();
        base.OnTerminate();
    }

    protected override void OnClose()
    {
        if (_Reader != null)
        {
            // The reader's read cost is added to the chain item's cost before the reader is
            // closed.
            ChainItem.ProcessCostTicks += _Reader.ReadCostTicks;
        }

        _Reader?.Close();
        base.OnClose();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Disposing closes the feeder, which closes the reader through OnClose.
            Close();
        }

        base.Dispose(disposing);
    }
}
