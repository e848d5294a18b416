/*
 * Runs one generated dataflow per item name. The constructor builds a one-column meta object, and
 * CreateReader wraps each name from the subclass's Items into a record. For each record the loop
 * base reads, GetActionToRun takes the name, asks the subclass to build a dataflow for it, writes
 * a debug copy, and wraps it in a RunDataflow action. Items is only enumerated when the reader
 * pulls records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow;

internal abstract class BackgroundTaskLoopProcessorBase : WorkflowLoopProcessorWithReader
{
    protected BackgroundTaskLoopProcessorBase(WorkflowRuntimeContext context, string name)
        : base(context, name)
    {
        // A single element means the name always sits at index 0, which GetActionToRun reads.
        var metaObject = new MetaObject(Name);
        metaObject.AddElement(ItemName);
        _metaObject = metaObject;
    }

    protected abstract IEnumerable<string> Items { get; }

    protected override IReader CreateReader()
    {
        // Select is deferred, so records are created one at a time as the reader advances.
        return new CollectionReader(Items.Select(entityName =>
        {
            var result = new RecordObject(_metaObject);
            result.SetValue(ItemName, entityName);
            return result;
        }));
    }

    protected abstract DataflowDocument BuildDocumentToRun(string itemName);

    private const string ItemName = "ItemName";

    private readonly IMetaObject _metaObject;

    /// <summary>
    /// Copied into every generated RunDataflow action; subclasses override it to turn pushdown off.
    /// </summary>
    protected virtual bool IsPushdown => true;
    
    private FlowDocumentItemAction BuildActionToRunDataflow(string item, DataflowDocument dataflow)
    {
        Context.TraceWriter?.Write(new(TraceEvent.LoopCycleStarted, $"Processing item: {item}")
                                   {
                                       Severity = TraceSeverity.Verbose
                                   });
        // The template's item data is cast to WorkflowItemDataStartDataflowJob, so it must produce
        // that type.
        var runDataflow = new FlowDocumentItemAction("RunDataflow", LoopTask.Name);
        var data = (WorkflowItemDataStartDataflowJob)runDataflow.ItemData;
        // Falls back to the item name when the generated dataflow has no name.
        data.FilePath = dataflow.Name ?? item;
        data.Document = dataflow;
        data.IsPushdown = IsPushdown;
        return runDataflow;
    }

    protected override bool SkipThisItem(object itemName)
    {
        return false;
    }

    protected override FlowDocumentItemAction GetActionToRun()
    {
        var currentDataObject = GetCurrentDataObject();

        // Throws when there is no current record or it has no elements.
        if (currentDataObject is null || currentDataObject!.Meta.Elements.Count == 0)
        {
            throw new InvalidOperationException("Entity name is null or has no elements");
        }

        // The value is cast to string, so a non-string value throws InvalidCastException.
        var itemName = (string)currentDataObject.GetValue(0);
        if (itemName is null)
        {
            throw new InvalidOperationException("Entity name is null");
        }

        

        var dataflow = BuildDocumentToRun(itemName);

        // The prefix includes the item, e.g. "FlowForDebug_Customers_" for item "Customers".
        FlowDocumentProcessors.WriteFlowForDebug(dataflow, null, $"FlowForDebug_{itemName}_", "Generated dataflow: ", Context.TraceWriter);

        var action = BuildActionToRunDataflow(itemName, dataflow);
        
        return action;
    }

    /// <summary>
    /// Returns the explicit schema when it is not blank, otherwise the provider's default schema
    /// for that database.
    /// </summary>
    protected string GetTargetSchema(DatabaseInfo? dbInfo)
    {
        if (!string.IsNullOrWhiteSpace(dbInfo.Schema))
            return dbInfo.Schema;
        var schema = dbInfo.Schema;

        if (!string.IsNullOrWhiteSpace(schema))
        { 
            return schema; 
        }
      
        return dbInfo.GetProvider().GetDefaultSchema(dbInfo);  

    }
}
