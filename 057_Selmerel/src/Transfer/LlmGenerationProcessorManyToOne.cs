/*
 * Collects every inbound record while input arrives and makes a single model run over all of them
 * at end of input, then signals completion.
 */
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class LlmGenerationProcessorManyToOne : LlmGenerationProcessor, INotifiesCompletion
{
    /// <summary>
    /// Process only adds to this queue. The queue order decides which record becomes the base
    /// object for the outputs.
    /// </summary>
    private readonly ConcurrentQueue<IDataObject> _dataObjects = new ();

    public LlmGenerationProcessorManyToOne(DataflowItemDataLlmGeneration itemData, DataflowRuntimeContext context) :
        base(itemData, context)
    {
    }

    public override void Process(IDataflowTask task)
    {
        // build inbound object
        var inboundObject = BuildInboundObject(task);

        // enqueue
        _dataObjects.Enqueue(inboundObject);
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
    }

    public override void EndOfInput(
        FlowDocumentItemAction[] completedPrecedingActions,
        bool endOfInputComplete)
    {
        base.EndOfInput(completedPrecedingActions, endOfInputComplete);

        // process objects and release outbound
        ProcessObjectsAndReleaseOutput(_dataObjects.Cast<CDataObject>().ToArray());

        // Raised only after the blocking batch run has returned, so every output has already been
        // released.
        RaiseCompleted();
    }
}
