/*
 * Collects the mapped record of every incoming task into an ordered collection. The collection
 * starts in memory when enabled (or in debug mode) and moves to a persisted store once its count
 * passes a threshold. When end of input is signaled, the records are read in key order, duplicate
 * keys are skipped or reported, and each record is passed downstream with the outbound metadata,
 * followed by a completion event. Add and the release inside SignalEndOfInput take the same lock,
 * so a conversion cannot happen while records are being released.
 */
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow;

internal class SortProcessor : ExpressionListSetProcessor, INotifiesCompletion
{
    protected readonly KeyComparer Comparer;
    private readonly IMetaObject OutboundMeta;

    /// <summary>
    /// When true, only the first record of each run of equal keys is released.
    /// </summary>
    private readonly bool ReturnDistinctOnly;
    private IOrderedRecords Collection;


    private readonly object _Locker = new();
    public bool ErrorOnDuplicate;
    private bool IsEndOfInput;
    /// <summary>
    /// Holds the last persisted collection created, so terminate and dispose can reach it; OnReset
    /// clears it.
    /// </summary>
    private PersistedRecords TempCollection;
    private bool useInMemorySort;
    /// <summary>
    /// Default threshold; the flow-item constructor replaces it with the cluster sorting setting.
    /// </summary>
    private int MaxInMemorySortCount = 100_000;

    public SortProcessor(DataflowRuntimeContext context, DataflowItemDataSort sort)
        : base(context, sort)
    {
        Comparer = sort.BuildComparer();
        ReturnDistinctOnly = sort.DistinctValuesOnly;
        Context = context;
        OutboundMeta = sort.OutboundMeta;
        useInMemorySort = context.Host.ClusterSettings.PerformanceTuningOptions.SortingOptions.EnableInMemorySorting;
        MaxInMemorySortCount = context.Host.ClusterSettings.PerformanceTuningOptions.SortingOptions.MaxInMemorySortCount;
    }
    /// <summary>
    /// Metadata-only constructor: in-memory sorting stays off unless debug mode turns it on, and
    /// the threshold keeps its default.
    /// </summary>
    public SortProcessor(IMetaObject meta, KeyComparer comparer) : base(meta.Name)
    {
        Comparer = comparer;
        OutboundMeta = meta;
    }

    public override void Process(IDataflowTask task)
    {
        if (Processor != null)
        {
            task.Mapped = Processor.Process(task.Mapped);
        }
        Add(task.Mapped);
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        SignalEndOfInput();
    }

    protected override void OnInitialize()
    {
        // Debug mode forces in-memory sorting whatever the settings say.
        if (JaldaLinContext.IsDebug)
        {
            useInMemorySort = true;
        }
        
        base.OnInitialize();
        // The collection exists only from here on, so Add must not be called before
        // initialization.
        Collection = useInMemorySort ? CreateInMemoryCollection() : CreatedPersistedCollection();
    }

    private PersistedRecords CreatedPersistedCollection()
    {
        TempCollection = new PersistedRecords(OutboundMeta, Comparer, Context);
        // Errors from the persisted store are raised as this processor's own unhandled exceptions.
        TempCollection.UnhandledException += (_, e) => RaiseUnhandledException(e);
        TempCollection.Initialize();
        return TempCollection;
    }

    private SortedCollection CreateInMemoryCollection()
    {
        var collection = new SortedCollection(OutboundMeta, Comparer);
        
        collection.Initialize();
        
        return collection;
    }
    

    protected override void OnReset()
    {
        base.OnReset();
        TempCollection = null;
        IsEndOfInput = false;
    }

    public void Add(RecordObject obj)
    {
        lock (_Locker)
        {
            // Checked before each add, so with the default 100,000 the 100,001st record still goes
            // into memory and the next add triggers the move.
            ConvertToPersistedIfCountExceedsThreshold();
            Collection.Add(obj);
        }
        return;

        void ConvertToPersistedIfCountExceedsThreshold()
        {
            // Only an in-memory collection is converted; a persisted one is left as it is.
            if (Collection is not SortedCollection memorySortedCollection || memorySortedCollection.Count <= MaxInMemorySortCount) 
                return;

            // Convert the in-memory collection to persisted collection
            var persistedCollection = CreatedPersistedCollection();
            
            // Move all data to the new collection
            memorySortedCollection.ForEach(persistedCollection.Add);
            
            // Dispose the in-memory collection and release the occupied memory
            memorySortedCollection.Dispose();

            // Point to the new collection
            Collection = persistedCollection;
        }
    }

    public void SignalEndOfInput(bool releaseRecords = true)
    {
        // Unlocked fast path; the flag is checked again under the lock so two concurrent callers
        // release records only once.
        if (IsEndOfInput)
        {
            return;
        }

        lock (_Locker)
        {
            if (IsEndOfInput)
            {
                return;
            }

            MarkIsEndOfInput();

            // Passing false only marks the end, leaving the records to be read through GetRecords.
            if (releaseRecords)
            {
                ReleaseOrderedRecords();
            }
        }
    }

    private void MarkIsEndOfInput()
    {
        if (IsEndOfInput)
        {
            return;
        }

        IsEndOfInput = true;
    }

    private void ReleaseOrderedRecords()
    {
        var records = Collection.GetOrderedRecords();

        ReleaseRecords(records);
    }

    /// <summary>
    /// Reads the ordered records without taking the lock and without any duplicate handling.
    /// </summary>
    public IEnumerable<RecordObject> GetRecords()
    {
        return Collection.GetOrderedRecords().Select(item => item.Record);
    }

    /// <summary>
    /// Records arrive sorted, so equal keys are adjacent and comparing each key with the previous
    /// one finds every duplicate. Example keys A, A, B: distinct-only skips the second A;
    /// ErrorOnDuplicate instead reports an error for the second A.
    /// </summary>
    private void ReleaseRecords(IEnumerable<RecordWithKey> records)
    {
        var recordsProcessed = 0;
        try
        {
            ObjectKey cur = null;
            foreach (var item in records)
            {
                // Cancellation stops emitting, but the finally block still raises completion.
                if (Context.CancellationToken.IsCancellationRequested)
                {
                    break;
                }

                // The distinct check runs first, so with both flags on, duplicates are dropped
                // without an error.
                if (ReturnDistinctOnly && cur != null && Comparer.Compare(cur, item.Key) == 0)
                {
                    continue;
                }

                if (ErrorOnDuplicate && cur != null && Comparer.Compare(cur, item.Key) == 0)
                {
                    RaiseUnhandledException(
                        new TransferException(
                            $"{Name}: Transformation requires distinct input. Duplicate values were found in data.", null));
                }

                cur = item.Key;

                ReleaseRecord(item.Record);

                recordsProcessed++;
            }
        }
        catch (OperationCanceledException)
        {
            return;
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
        finally
        {
            // Runs on every exit path, including cancellation and errors, so downstream learns the
            // sort ended and the trace records how many records went out.
            RaiseCompleted();
            
            TraceWriter.WriteActionTrace(TraceEvent.TransformationComponent, Name,
                string.Format(Localizable.Messages.SortCompleted_P0RecordsProcessed.Text, recordsProcessed));
        }
    }

    protected override void OnClose()
    {
        Collection?.Close();
        base.OnClose();
    }

    protected override void OnTerminate()
    {
        Collection?.Terminate();
        TempCollection?.Terminate();
        base.OnTerminate();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            Collection?.Dispose();
            TempCollection?.Dispose();
        }

        base.Dispose(disposing);
    }

    private void ReleaseRecord(IDataObject item)
    {
        // Stamps the sort's outbound metadata on each record before it goes downstream.
        item.Meta = OutboundMeta;
        RaiseTaskCompleted(item, true);
    }
}
