/*
 * Merges the records produced by Denormalize mapping into one output record for each run of
 * adjacent records that share a key. Process takes records that are already mapped, while
 * MapAndProcess first has ManyToOneMapExecution choose a group. Each mapped record carries the
 * pivot at reference 0 and group data at later references. The pending output lives in a
 * ManyToOneContextBase until a different key, or EndOfInput, releases it downstream.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

using System.Collections.Generic;

internal class ManyToOneProcessor : ExpressionListSetProcessor, IUsesUnmappedData
{
    /// <summary>
    /// For each element of the first non-pivot input, this holds its position in the output layout,
    /// looked up by name; a negative entry means the output lacks that element, and the value is
    /// skipped.
    /// </summary>
    private readonly int[] inputFieldIndexesInOutput;
    private readonly int[] keyFieldIndexes;
    private readonly int[] keyFieldIndexesInOutput;
    private readonly ManyToOneMapExecution Map;
    
    internal KeyComparer[] Comparers;
    private readonly object _Locker = new object();
    private readonly ManyToOneContextBase ManyToOneContext = new ManyToOneContextBase();
    
    public ManyToOneProcessor(DataflowRuntimeContext context, DataflowItemDataDenormalize manyToOne) : base(context,
        manyToOne)
    {
        ManyToOne = manyToOne;
        Context = context;
        keyFieldIndexes = ManyToOne.GetKeyFieldIndexes(0);
        Comparers = manyToOne.GetComparers();
        keyFieldIndexesInOutput = new int[keyFieldIndexes.Length];

        var outboundMeta = ManyToOne.OutboundMeta.Referenced[0];
        for (var i = 0; i < ManyToOne.KeyFieldNames.Count; i++)
        {
            var keyFieldName = ManyToOne.KeyFieldNames[i];
            keyFieldIndexesInOutput[i] = outboundMeta.GetElementIndex(keyFieldName);
        }
        
        // Only Referenced[1] is measured here, yet SetValuesToOutput applies this table by element
        // position to every non-pivot group.
        var lookupInputMeta = ManyToOne.InboundMeta.Referenced[1];
        inputFieldIndexesInOutput = new int[lookupInputMeta.Elements.Count];
        
        for (var i = 0; i < lookupInputMeta.Elements.Count; i++)
        {
            inputFieldIndexesInOutput[i] = outboundMeta.Elements.IndexOf(lookupInputMeta.Elements[i].Name);
        }

        Map = new ManyToOneMapExecution(ManyToOne);
    }

    private DataflowItemDataDenormalize ManyToOne { get; }

    public virtual void MapAndProcess(MapGroupList groups, IDataflowTask task)
    {
        ManyToOneContextBase context = ManyToOneContext;
        MapAndProcess(groups, task, context);
    }

    public override void Process(IDataflowTask task)
    {
        Process(task, ManyToOneContext);
    }

    protected void Process(IDataflowTask task, ManyToOneContextBase context)
    {
        lock (_Locker)
        {
            var mapped = Processor.Process(task.Mapped);

	        // A record that compares equal to the previous one keeps filling the same output. Only
	        // adjacent records with the same key merge, so a key that repeats after a different
	        // key starts a new output.
	        if (context.PreviousInput == null || Comparers[0].Compare(context.PreviousInput, mapped) == 0)
            {
	            SetValuesToOutput(mapped, context);
            }
	        else
	        {
                // Release old record
		        ReleaseOutput(context);

                //ContextRecord -> New Record
		        SetValuesToOutput(mapped, context);
	        }
        }
    }

    private void ReleaseOutput(ManyToOneContextBase context)
    {
	    // The pending output is raised downstream before the context is cleared, so the next
	    // record begins a fresh output.
	    RaiseTaskCompleted(context.PreviousOutput, false);
	    
	    context.PreviousOutput = null;
        context.PreviousInput = null;
    }

    internal void SetValuesToOutput(RecordObject mapped, ManyToOneContextBase context)
    {
        IDataObject output = context.PreviousOutput;
        // A mapped record without a pivot at reference 0 is an error, because the key values and
        // the start of a new output come from the pivot.
        if (mapped.IsReferencedNull(0))
        {
            throw new TransferException(Localizable.Messages.DenormalizePivotObjectWasNull.Text, Name);
        }

        output = SetValuesToOutput(mapped, output, context);

        context.PreviousOutput = output;
        context.PreviousInput = mapped;
    }

    internal IDataObject SetValuesToOutput(RecordObject mapped, IDataObject previousOutput, ManyToOneContextBase context)
    {
        var source = (RecordObject)mapped.GetReferenced(0);

        var outboundMeta = ManyToOne.OutboundMeta.Referenced[0];

        RecordObject output;
        
        // First Record
        if (previousOutput == null)
        {
	        // The first record of a run creates the output record and wraps it in a container for
	        // the whole outbound structure; the context stores this container, and it is what gets
	        // released.
	        output = Context.GetFromCacheOrCreate(outboundMeta);
            var container = new CDataObject(ManyToOne.OutboundMeta);
            container.SetReferenced(output, 0);
            previousOutput = container;

            CopyKeyValues(output, source);
        }
        else
        {
            output = (RecordObject)context.PreviousOutput.GetReferenced(0);
        }

        // Transformation != Pivot Record
        for (var i = 1; i < ManyToOne.InboundMeta.Referenced.Count; i++)
        {
            if (mapped.IsReferencedNull(i))
                continue;
            source = (RecordObject)mapped.GetReferenced(i);
            for (var j = 0; j < source.Meta.Elements.Count; j++)
            {
                var mappedElement = source.Meta.GetElementAt(j);
                var defaultValue = string.Empty;
                if (mappedElement is MetaElement metaElement) defaultValue = metaElement.DefaultValue;
                var value = source.GetValue(j);
                // Null values, values equal to the element's default (an empty string when the
                // element is not a MetaElement) and elements missing from the output are skipped,
                // so an unpopulated group never blanks a value; otherwise a later group or record
                // overwrites an earlier one.
                if (value != null && !value.Equals(defaultValue) && inputFieldIndexesInOutput[j] >= 0)
                {
                    output.SetValue(inputFieldIndexesInOutput[j], source.GetValue(j));
                }
            }
        }

        return previousOutput;
    }

    private void CopyKeyValues(RecordObject output, RecordObject input)
    {
        for (var i = 0; i < keyFieldIndexesInOutput.Length; i++)
        {
            var keyValue = input.GetValue(keyFieldIndexes[i]);
            // A null key leaves the output's key element as it was.
            if (keyValue == null)
                continue;
            output.SetValue(keyFieldIndexesInOutput[i], keyValue);
        }
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        // Flushes the last pending output, which no later change of key would release.
        if (ManyToOneContext.PreviousOutput != null)
            ReleaseOutput(ManyToOneContext);
    }

    protected void MapAndProcess(MapGroupList groups, IDataflowTask task, ManyToOneContextBase context)
    {
	    IEnumerable<RecordObject> results = MapData(task, context);

	    foreach (var mapped in results)
	    {
		    task.Mapped = mapped;
		    Process(task, ManyToOneContext);
	    }
    }

    internal IEnumerable<RecordObject> MapData(IDataflowTask task, ManyToOneContextBase context)
    {
	    // The map groups come from the runtime chain item, so Context must be a
	    // DataflowRuntimeContext.
	    var pathGroups = ((DataflowRuntimeContext)Context).ChainItem.MapGroups;
        return Map.Map(pathGroups, task, context);
    }
}
