/*
 * Builds a lineage graph for an archive. It queues one Add action for each path the archive
 * reports, then feeds the actions one at a time to a LineageImpactGenerator, which holds the
 * graph. Progress is reported as plain text through LineageUpdate: some messages come from the
 * builder's own stages and others are forwarded from the generator's ProgressEvent. A BuildLineage
 * call replaces the pending queue, points the generator at the chosen archive, queues that
 * archive's paths and then drains the queue. Ready is read and written under a lock. BuildLineage
 * clears it, and it is set true again only after at least one queued action has been processed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    public sealed class ArchiveLineageBuilder
    {
        public ArchiveLineageBuilder(IArchive archive)
        {
            Archive = archive;

            // The builder subscribes here so that generator progress reaches LineageUpdate
            // subscribers before any build starts.
            _LineageImpactGenerator = new LineageImpactGenerator(archive);
            _LineageImpactGenerator.ProgressEvent += LineageBuilder_ProgressEvent;
        }

        private IArchive Archive { get; }

        public event EventHandler<ArchiveLineageBuilderEventArgs> LineageUpdate;

        public LineageGraph Graph => _LineageImpactGenerator?.Graph;

        private bool Ready
        {
            get
            {
                lock (_Locker)
                    return _Ready;
            }
            set
            {
                lock (_Locker)
                    _Ready = value;
            }
        }

        /// <summary>
        /// A non-null archive argument is used for this build in place of the constructor's
        /// archive. Because SetLineageBuilder retargets the generator on every call, a later call
        /// without an argument goes back to Archive.
        /// </summary>
        public void BuildLineage(IArchive archive = null, Deployment deployment = null)
        {
            var project = archive ?? Archive;

            RaiseLineageBuildingUpdate(Strings.RebuildingLineage);

            Ready = false;
            // Replacing the queue discards any actions added through AddPendingAction since the
            // last drain.
            _PendingActions = new ConcurrentQueue<LineageDocumentAction>();

            SetLineageBuilder(project);
            QueueArchiveItemsToAdd(project, deployment);
            AddQueuedItemsToLineageGraph();
        }

        private void SetLineageBuilder(IArchive archive)
        {
            // If no generator exists, one is created and subscribed. Otherwise the existing
            // instance and its subscription are kept, and only its Archive is changed.
            if (_LineageImpactGenerator == null)
            {
                _LineageImpactGenerator = new LineageImpactGenerator(archive);
                _LineageImpactGenerator.ProgressEvent += LineageBuilder_ProgressEvent;
                return;
            }

            _LineageImpactGenerator.Archive = archive;
        }

        private void LineageBuilder_ProgressEvent(object sender, LineageImpactGeneratorEventArgs e)
        {
            RaiseLineageBuildingUpdate(e.ToString());
        }

        /// <summary>
        /// Example with three queued paths: the first dequeue raises UpdatingLineage once,
        /// GenerateLineageImpact runs three times, and then LineageGraphReady is raised once. An
        /// empty queue raises nothing and leaves Ready false.
        /// </summary>
        private void AddQueuedItemsToLineageGraph()
        {
            var itemsAdded = false;

            while (_PendingActions.TryDequeue(out var action))
            {
                if (!itemsAdded)
                {
                    RaiseLineageBuildingUpdate(Strings.UpdatingLineage);
                    Ready = false;
                }

                BuildLineageImpact(action);
                itemsAdded = true;
            }

            if (itemsAdded)
            {
                RaiseLineageBuildingUpdate(Strings.LineageGraphReady);
                Ready = true;
                // The graph's update time is stamped with local time, and only when something was
                // processed.
                Graph.UpdateDtTm = DateTime.Now;
            }
        }

        public void DedupGraph()
        {
            _LineageImpactGenerator.DedeupGraph();
        }

        private void QueueArchiveItemsToAdd(IArchive project, Deployment deployment = null)
        {
            var filePaths = GetFilePaths(project);

            foreach (var filePath in filePaths)
            {
                // Every path gets the same deployment name, which is null when no deployment is
                // given.
                AddPendingAction(filePath, DocumentAction.Add, deployment?.Name);
            }
        }

        private IEnumerable<string> GetFilePaths(IArchive archive)
        {
            return archive.GetPaths();
        }

        /// <summary>
        /// The action is only queued here. It is processed by the drain inside the next
        /// BuildLineage call, and that call replaces the queue first.
        /// </summary>
        public void AddPendingAction(string filePath, DocumentAction actionType, string deployment = null)
        {
            _PendingActions.Enqueue(new LineageDocumentAction
            {
                FilePath = filePath,
                Action = actionType,
                Deployment = deployment
            });
        }

        private void BuildLineageImpact(LineageDocumentAction action)
        {
            _LineageImpactGenerator.GenerateLineageImpact(action);
        }

        public void AddScheduledJob(ScheduledJob job, Deployment dep)
        {
            _LineageImpactGenerator.AddJob(job, dep);
        }

        private void RaiseLineageBuildingUpdate(string updateMessage)
        {
            OnLineageBuildingUpdate(new ArchiveLineageBuilderEventArgs(updateMessage));
        }

        private void OnLineageBuildingUpdate(ArchiveLineageBuilderEventArgs e)
        {
            // Subscribers run synchronously on the thread that raised the message. With no
            // subscribers the message is dropped.
            LineageUpdate?.Invoke(this, e);
        }

        private bool _Ready;
        private readonly object _Locker = new();

        private LineageImpactGenerator _LineageImpactGenerator;
        private ConcurrentQueue<LineageDocumentAction> _PendingActions = new();

    }

    public class ArchiveLineageBuilderEventArgs : EventArgs
    {
        public ArchiveLineageBuilderEventArgs(string msg)
        {
            Message = msg;
        }

        public string Message { get; }
    }
}
