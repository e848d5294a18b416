using System;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using ProgressEventArgs = Selmerel.Core.ProgressEventArgs;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Toolkit for the preview mode of a data connection
    /// </summary>
    internal class DataflowPipelineRtPreview : DataflowPipelineRtEvent, IPreviewPipeline
    {
        /// <summary>
        /// Event that will be raised each time a record has been processed
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// Index of the output node (if any) of this data flow.
        /// </summary>
        private int outputIndex;

        /// <summary>
        /// Last Set node in this data flow.
        /// </summary>
        private DataflowChainItemBase LastSetProcessor;

        /// <summary>
        /// Initialize a new instance of the <see cref="DataflowPipelineRtPreview"/> class.
        /// </summary>
        /// <param name="document">A reference to the Meta Data the processor should process.</param>
        /// <param name="previewAction"> The output action on which to perform preview</param>
        /// <exception cref="InvalidDataflowException">If the dataflow is invalid</exception>
        public DataflowPipelineRtPreview(RDataflowDocument document, string previewAction, int maxRecordsToProcess, ObjectPath[] previewActionPathsUsedAsSource = null) : base(document)
        {
            // Throws if the named action is not in the document; the rest of setup relies on
            // OutputAction being set.
            OutputAction = document.Actions[previewAction];
            MaxRecordsToProcess = maxRecordsToProcess;
            var dataflowChainBuilder = new DataflowChainBuilder(document);
            var verifier = new RtDataflowVerifier(dataflowChainBuilder.DocumentContext) { IsPreview = true };
            // Verification runs before the chain is built, so an invalid flow throws here and no
            // chain is ever created for it.
            VerifyDocument(verifier);

            Chain = dataflowChainBuilder.BuildChain(previewAction, previewActionPathsUsedAsSource);
        }

        protected override void RaiseProgressEvent(int recordsProcessed)
        {
            Progress?.Invoke(this, new ProgressEventArgs(recordsProcessed));
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // A single (non-set) output has no buffered result of its own, so preview reads from
            // the nearest preceding set node and replays the single steps after it.
            var item = Chain.AllItems[OutputAction.Name];

            if (item.Action.IsSingleProcessor)
            {
                // Assumes a single processor always has at least one preceding set processor; an
                // empty list throws here.
                LastSetProcessor = item.PrecedingSetProcessors[0];
            }
            else
            {
                LastSetProcessor = item;
            }
        }

        protected override void OnStart()
        {
            // A preview count of 0 means no limit; any other value stops the loop once that many
            // records have been read.
            var previewCount = JaldaLinContext.Client.GetPreviewCount();

            try
            {
                // Cached once per run so each released object can look up the output's referenced
                // slot without another dictionary lookup.
                outputIndex = Chain.AllItems[OutputAction.Name].OutboundReferencedIndex;

                var items = Chain.StartingItems;
                int count = 0;

                if (items.Count == 0)
                {
                    // With no starting item nothing is read, but the finally block still closes
                    // the pipeline and raises completion.
                    return;
                }

                // Only the first starting item drives preview, and it must be an IReader;
                // otherwise the foreach throws on a null reader.
                var reader = items[0].Processor as IReader;
                foreach (var record in reader)
                {
                    if (IsTerminating) return;

                    // The count goes up before the check, so with a limit of 5 the sixth record
                    // ends the run and exactly five are processed.
                    if (++count > previewCount && previewCount != 0) //0 = no limit
                    {
                        return;
                    }

                    var task = ProcessRecord(record);
                    ProcessPreviewOutput(task);
                }
            }
            finally
            {
                // Close runs before completion is raised so listeners see a finished pipeline,
                // even after an early return or an exception.
                Close();
                RaiseCompleted();
            }
        }

        private void ProcessPreviewOutput(DataflowTask task)
        {
            // Releasing drains whatever the set node buffered for this record's transaction; one
            // source record may yield zero or many objects.
            foreach (var obj in task.TransactionContext[LastSetProcessor.Name].Release(null))
            {
                //if previewed entity is an intermediate instead of destination
                //then process any non-set items following the previewed entity
                if (LastSetProcessor.Name != OutputAction.Name)
                {
                    var t = SharedResources.TaskPool.Take(LastSetProcessor, obj);
                    t.Step.RunFollowingSingleTasks(t);
                    // Single steps after the set node may drop the object, leaving the output slot
                    // empty; such objects are not returned.
                    if (!t.Instance.IsReferencedNull(outputIndex))
                        RaiseReturnRecord(t.Instance.GetReferenced(outputIndex), null);
                }
                else
                {
                    RaiseReturnRecord(obj, null);
                }
            }
        }

        /// <summary>
        /// Event that will be raised each time an item should be returned to the client
        /// </summary>
        public event EventHandler<ReturnRecordEventArgs> ReturnRecord;

        protected override void RaiseReturnRecord(IDataObject obj, DataflowChainItemRt followingStep)
        {
            // With no subscriber no pool task is taken, so nothing is held for a result nobody
            // reads.
            if (ReturnRecord != null)
            {
                // The task comes from the following step's pool when one is given, so it belongs
                // to the resources of that step.
                var task = followingStep != null
                    ? followingStep.SharedResources.TaskPool.Take()
                    : SharedResources.TaskPool.Take();
                task.Processed = obj;
                ReturnRecord(this, new ReturnRecordEventArgs { Processed = task.Processed });
            }
        }
    }
}
