/*
 * Builds a tree of meta objects under a root named Document, describing the values a flow document
 * exposes. A $Job child holds job status fields. Each non-workflow action gets a child with
 * counters and its layout's variable fields, and each workflow task's outbound meta is copied in.
 * Tags on the job and counter elements record which status or counter value each one stands for.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;


public class OutputParameterMetaBuilder (FlowDocument document)
{
    private readonly FlowDocument Document = document;
    internal const string JobName = "$Job";
    
    public MetaObject BuildMeta()
    {
        MetaObject documentMeta = new MetaObject("Document");

        AddJobLevelInfo(documentMeta);

        // Actions are handled before workflow tasks, so action children come first in Referenced.
        foreach (var action in Document.Actions.Where(item => !item.IsWorkflowTask))
        {
            AddAction(documentMeta, action);
        }

        // Workflow tasks without outbound meta add nothing.
        foreach (var action in Document.Actions.Where(item => item.IsWorkflowTask && item.OutboundMeta != null))
        {
            AddWorkflowTask(documentMeta, action.OutboundMeta);
        }
        
        return documentMeta;
    }

    /// <summary>
    /// Copies element names and data types into a new MetaObject, then recurses into each
    /// referenced object, so the whole referenced tree is mirrored under the parent.
    /// </summary>
    private void AddWorkflowTask(MetaObject parentMeta, IMetaObject meta)
    {
        var actionMeta = new MetaObject(meta.Name);

        foreach (IMetaElement element in meta.Elements)
        {
            actionMeta.AddElement(element.Name, element.DataType);
        }
    
        parentMeta.Referenced.Add(actionMeta);
    
        foreach (IMetaObject referencedMeta in meta.Referenced)
        {
            AddWorkflowTask(actionMeta, referencedMeta);
        }
    }

    /// <summary>
    /// Counters are added before the layout checks, but the action meta is attached only when
    /// ItemData is a DataflowItemDataWithLayout with a non-null layout; otherwise those counters
    /// are dropped.
    /// </summary>
    private void AddAction(MetaObject docMeta, FlowDocumentItemAction action)
    {
        var actionMeta = new MetaObject(action.Name);
        

        // Add counters
        AddCounters(action, actionMeta);

        if (action.ItemData is not DataflowItemDataWithLayout itemData)
        {
            return;
        }
        
        if (itemData.Layout == null)
        {
            return;
        }

        var layout = itemData.Layout;

        AddVariables(actionMeta, layout);

        docMeta.Referenced.Add(actionMeta);
    }
    
    /// <summary>
    /// Adds the layout's variable fields, then makes a child meta object for each referenced layout
    /// and recurses. Nested layouts therefore become nested meta objects, even when they have no
    /// variables.
    /// </summary>
    private static void AddVariables(MetaObject actionMeta, BaseLayout layout)
    {
        layout.Fields.Cast<BaseField>().Where(item => item.IsVariable).ForEach(element =>
        {
            actionMeta.AddElement(element.Name, element.DataType);
        });

        foreach (BaseLayout item in layout.Referenced)
        {
            MetaObject? tempMeta = new MetaObject(item.Name);

            actionMeta.Referenced.Add(tempMeta);

            AddVariables(tempMeta, item);
        }
    }

    private void AddCounters(FlowDocumentItemAction action, MetaObject actionMeta)
    {
        // $InputCount exists only for actions with inbound meta. The other three counters are
        // always added, so each action has three or four counter elements.
        MetaElement? element = null;
        if (action.InboundMeta is not null)
        {
            element = actionMeta.AddElement("$InputCount", DataType.Integer);
            element.Tag = CounterType.InputCount;
        }
        element = actionMeta.AddElement("$ProcessedCount", DataType.Integer);
        element.Tag = CounterType.ProcessedCount;
        element = actionMeta.AddElement("$ErrorCount", DataType.Integer);
        element.Tag = CounterType.ErrorCount;
        element = actionMeta.AddElement("$WarningCount", DataType.Integer);
        element.Tag = CounterType.WarningCount;
    }

    private void AddJobLevelInfo(MetaObject meta)
    {
        var jobMeta = new MetaObject(JobName);
        var element = jobMeta.AddElement("JobId", DataType.Integer);
        element.Tag = JobStatusInfoType.JobId;
        element = jobMeta.AddElement("ParentId", DataType.Integer);
        element.Tag = JobStatusInfoType.ParentId;
        element = jobMeta.AddElement("Status", DataType.String);
        element.Tag = JobStatusInfoType.Status;
        element = jobMeta.AddElement("ErrorMessage", DataType.String);
        element.Tag = JobStatusInfoType.Message;
        element = jobMeta.AddElement("ErrorDetail", DataType.String);
        element.Tag = JobStatusInfoType.ErrorDetail;

        meta.Referenced.Add(jobMeta);
    }
}
