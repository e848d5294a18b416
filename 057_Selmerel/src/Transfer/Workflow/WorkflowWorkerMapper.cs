/*
 * Connects workflow tasks to dataflow mapping. Before a task starts, it resolves parameters and,
 * where the task has an inbound map, runs the map groups against the document instance and wraps
 * the mapped record into the task's input. After a task ends, its output is converted to a data
 * object and stored in the document instance. Then the non-task processors that follow the item
 * are run, so later mappings can read that output.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow;

internal class WorkflowWorkerMapper : WorkflowWorker
{
    public WorkflowWorkerMapper(WorkflowEngine context) : base(context)
    {
    }

    /// <summary>
    /// Always returns true, so this worker never vetoes a start. Parameters are resolved first.
    /// Mapping is skipped for items that set SkipMapping, for loops that are not self-contained,
    /// for items without an inbound map, and when the dataflow item has no map groups.
    /// </summary>
    public override bool TaskStarting(WorkItem item)
    {
        item.Action.ResolveParameters(GetParameterContext());

        if (item.SkipMapping)
        {
            return true;
        }
        
        if (item is WorkItemLoop { Action.SourceActionRole: not FlowActionRole.SelfContainedLoop })
        {
            return true;
        }
        
        if (item.Action.ItemData is not IWorkflowTaskWithInboundMap || item.Action.InboundMeta is null)
        {
            return true;
        }

        var dataflowProcessor = Engine.DataflowChain.AllItems[item.Action.Name];
        
        if (dataflowProcessor.MapGroups == null || dataflowProcessor.MapGroups.Count == 0)
        {
            return true;
        }
        
        // The task runs with the loop iteration's instance, or the workflow instance, as both
        // source and target, together with a record shaped by the action's inbound meta.
        var meta     = new RecordObject(item.Action.InboundMeta);
        var task     = new DataflowTask();
        var instance = GetInstance(item);
        task.SetValues(instance, instance, meta);

        var result     = dataflowProcessor.MapGroups.Run(task);
        // Only the first record the map groups return is used, both for the mapped values and for
        // the wrapped input.
        var mappedVals = GetMappedValues(dataflowProcessor, result[0]);
        
        WorkflowInputOutputHelper.WrapInbound(item.Action.ItemData, result[0], mappedVals, Engine.CreateContext(item));
        AddTraceItems(item, mappedVals);
        // Parameters are resolved a second time after mapping, so expressions can see the mapped
        // values.
        ResolveLastMinuteMappingValues(item);
        
        return true;
    }

    private DocumentInstance GetInstance(WorkItem item)
    {
        if (item.Parent is WorkflowLoopProcessor loop)
        {
            // A loop child's name is its meta name plus one separator character plus an index. For
            // example, meta name "Copy" and item name "Copy_3" give "_3" after the first slice and
            // "3" after dropping one character.
            var completeIndex = item.Name[item.MetaName.Length..][1..];
            return loop.GetInstance(completeIndex.ToString()!);
        }
        
        return Instance;
    }

    private void ResolveLastMinuteMappingValues(WorkItem item)
    {
        // Items that implement ISupportsParameters2 skip this second resolution.
        if (item.Action.ItemData is ISupportsParameters2)
        {
            return;
        }

        item.Action.ResolveParameters(GetParameterContext());
    }

    private ParameterContext GetParameterContext(ParameterOperation operation = ParameterOperation.ResolveExpressions)
    {
        // A runtime context, when present, takes priority. Otherwise expressions are read through
        // the document's parameter interpreter.
        if (TryGetApiContext(out var context, operation))
        {
            return context;
        }
        
        return new ParameterContext()
        {
            Interpreter = Engine.DocumentContext.Document.CreateParameterInterpreter(true, Engine.DocumentContext.Archive?.ConfigFile),
            TraceWriter = MonitoringInfo.TraceWriter,
            Operation   = operation
        };
    }
    
    private bool TryGetApiContext(out ParameterContext context, ParameterOperation operation)
    {
        if (Engine.RtContext == null)
        {
            context = null;
            
            return false;
        }
        
        // The instance is refreshed from the REST context before the runtime interpreter is built
        // on that context's variables.
        Instance?.RefreshInstance(Engine.RtContext.RestContext);

        context = new ParameterContext()
        {
            Interpreter    = new RulesEngine.NetInterpreter(Engine.RtContext.VariableContext, true),
            TraceWriter    = MonitoringInfo.TraceWriter,
            Operation      = operation,
            RestContext    = Engine.RtContext.RestContext
        };
        
        return true;
    }

    private void AddTraceItems(WorkItem item, ObjectPathDictionary<object> mappedValues)
    {
        mappedValues.ForEach(mappedValue => 
        {
            var value = mappedValue.Value;

            var text = string.Format(Selmerel.Localization.Localizable.Messages.ParameterP0MappedValueApplied_NewValueP1.Text, 
                mappedValue.Key.MetaElement.Name,
                value);

            // Long messages are cut to 400 characters and "..." is added, so the trace entry stays
            // short.
            text = text.Length > 400 ? text.Substring(0, 400) + "..." : text;
            
            var args = new TraceItemEventArgs
            (
                new TraceItem(text)
                {
                    TraceEvent = TraceEvent.MappingApplied,
                    ActionName = item.Name
                }
            );

            MonitoringInfo?.TraceWriter.Write(args.Item);
        });
    }

    /// <summary>
    /// The output is stored in the instance first, so the outbound processors that run next can
    /// read it.
    /// </summary>
    public override void TaskEnded(WorkItem item)
    {
        UpdateDocumentInstance(item);
        PerformOutboundMaps(item);
    }
    
    private void PerformOutboundMaps(WorkItem item)
    {
        var chainItem = DataflowChain.AllItems[item.Action.Name];
        PerformOutboundMaps(chainItem);
    }

    private void PerformOutboundMaps(DataflowChainItemBase chainItem)
    {
        // Only following processors that are not workflow tasks are run here; workflow tasks are
        // started by the orchestrator.
        foreach (DataflowChainItem following in chainItem.FollowingSetProcessors)
        {
            if (!following.IsWorkflowTask)
            {
                ProcessNonTaskItem(following);
            }
        }
    }

    private void ProcessNonTaskItem(DataflowChainItem following)
    {
        var task = new DataflowTask();
        task.SetValues(Instance, Instance, null);
        following.Process(task);
    }

    private void UpdateDocumentInstance(WorkItem item)
    {
        var referencedIndex = Engine.DocumentContext.SourceMeta.GetReferencedIndex(item.MetaName);

        // A negative index means the source meta has no slot for this item, so its output is not
        // stored.
        if (referencedIndex < 0)
        {
            return;
        }

        AddActionOutput(item, referencedIndex);
    }

    private void AddActionOutput(WorkItem item, int referencedIndex)
    {
        if (item.Action.ItemData is not IWorkflowItemData itemData)
        {
            return;
        }
        
        var output = item.CreateOutput(item.TaskMonitoringInfo);

        AddActionOutput(item, referencedIndex, output, itemData);
    }

    private void AddActionOutput(WorkItem item, int referencedIndex, object output, IWorkflowItemData itemData)
    {
        var actionOutput = GetActionOutput(output, itemData);
        
        if (actionOutput is null)
        {
            return;
        }

        // The output is stored in the instance and also given to the runtime parameter manager.
        Instance.SetReferenced(actionOutput, referencedIndex);
        SharedResources.RuntimeParameterManager.UpdateWorkflowTask(item, actionOutput);
    }

    /// <summary>
    /// A null output gives null, a data object is returned unchanged, and any other object is
    /// converted through the item's outbound meta.
    /// </summary>
    public static IDataObject? GetActionOutput(object output, IWorkflowItemData itemData)
    {
        return output switch
        {
            null => null,
            IDataObject dataObject => dataObject,
            _ => GetOutputFromMeta(output, itemData)
        };
    }

    private static IDataObject? GetOutputFromMeta(object output, IWorkflowItemData itemData)
    {
        // Null is returned when the item data declares no outbound type.
        if (itemData is not IFlowItemDataWithTypes dt || dt.OutboundType == null)
        {
            return null;
        }

        var outboundMeta = (NetMetaObject)itemData.GetOutboundMeta();

        // A meta object with no .NET type is a wrapper, and its first referenced meta is used
        // instead.
        if (outboundMeta.DotNetType == null)
        {
            outboundMeta = (NetMetaObject)outboundMeta.GetReferencedAt(0);
        }
        
        var outboundObject = (IDataObject)outboundMeta.ToLorlavia(output);
        
        if (outboundObject is not null)
        {
            // Items without inbound meta return the bare outbound object; all other items get it
            // wrapped with their outbound structure.
            if (itemData.GetInboundMeta() is null)
            {
                return outboundObject;
            }

            var wrappedOutputObject = WorkflowInputOutputHelper.WrapOutbound(itemData, outboundObject);
            
            return wrappedOutputObject;
        }

        return null;
    }

    /// <summary>
    /// Reads every inbound mapped path from the mapped record. AddIfNotPresent keeps the first
    /// value when a path appears twice.
    /// </summary>
    private static ObjectPathDictionary<object> GetMappedValues(DataflowChainItemBase chainItem, RecordObject recordObject)
    {
        var mappedValues = new ObjectPathDictionary<object>();

        foreach (var objectPath in chainItem.InboundMappedPaths.Values)
        {
            var value = objectPath.GetValue(recordObject);

            mappedValues.AddIfNotPresent(objectPath, value);
        }

        return mappedValues;
    }
}
