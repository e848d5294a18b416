/*
 * Resolves parameters across a flow document's actions, using an optional job. For documents that
 * are not sub-dataflows, ResolveParameters first restores the document from its cached restore
 * info, or takes a new snapshot if the cache is missing or empty, and then applies the job's
 * parameters. It then resolves parameter actions in one pass and the remaining non-shared actions
 * in a second pass.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

internal class DocumentParameterProcessor
{
    private FlowDocument Document;
    /// <summary>
    /// May be null: then no job parameters are applied and no trace writer is passed on.
    /// </summary>
    private Job _job;

    public DocumentParameterProcessor(FlowDocument document, Job job = null)
    {
        Document = document;
        _job = job;
    }


    public void ResolveParameters()
    {
        if (Document is not SubDataflowDocument)
        {
            RestoreCachedDocumentState();

            _job?.ApplyJobParametersToDocument(Document);
        }

        ResolveParameterInterpolation(IsParameterObject);
        // Skips parameter actions, already done in the first pass, and shared actions. A shared
        // parameter action is still resolved by the first pass.
        ResolveParameterInterpolation(item => !IsParameterObject(item) && !IsSharedAction(item));
    }

    private void RestoreCachedDocumentState()
    {
        // A null or empty cache is replaced with a new snapshot of the current document instead of
        // being restored.
        if (Document.RestoreInfo != null && !Document.RestoreInfo.IsEmpty)
        {
            Document.RestoreInfo.Restore(Document);
            return;
        }

        Document.RestoreInfo = new DocumentRestoreInfo(Document);
    }

    private static bool IsParameterObject(FlowDocumentItemAction action)
    {
        return action.ItemData is DataflowItemDataParameter;
    }

    private static bool IsSharedAction(FlowDocumentItemAction action)
    {
        return action.ItemData.IsShared;
    }

    private void ResolveInterpolatedProperties()
    {
        var context = new FlowDocumentContext(Document, nameof(DocumentParameterProcessor), _job, null);

        if (Document.RestoreInfo == null)
        {
            return;
        }

        Document.RestoreInfo.InterpolatedProperties.ForEach(parameterInfo =>
        {
            var parameterContext = new ParameterContext(context, parameterInfo.Name, _job?.TraceWriter)
            {
                Operation = ParameterOperation.ResolveExpressions
            };

            if (!Document.Actions.TryGet(parameterInfo.Name, out FlowDocumentItemAction destinationAction))
            {
                return;
            }

            if (destinationAction.ItemData is not ISupportsParameters2 parametrisedObject)
            {
                return;
            }

            parametrisedObject.ResolveParameters(parameterInfo, parameterContext);
        });
    }

    private void ResolveParameterInterpolation(Func<FlowDocumentItemAction, bool> filter)
    {
        var documentContext = new FlowDocumentContext(Document, nameof(DocumentParameterProcessor), _job, null);

        // OfType drops actions whose item data does not implement ISupportsParameters2. Each call
        // builds its own context.
        Document.Actions.Where(filter).Select(item => item.ItemData).OfType<ISupportsParameters2>()
            .ForEach(item => item.ResolveParameters(documentContext, _job?.TraceWriter));
    }
}
