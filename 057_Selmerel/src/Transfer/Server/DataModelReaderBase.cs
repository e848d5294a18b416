/*
 * Runs an AQL query against a data model as a preview dataflow and exposes the resulting records
 * through an enumerator. OnInitialize builds the dataflow document, puts the model's database info
 * into the source actions, derives a Schema of readable fields with an index map, and wires the
 * pipeline events. Pipeline callbacks reshape each record and push it into a bounded blocking
 * queue, and the completion event closes that queue. GetEnumerator starts the pipeline and drains
 * the queue on the caller's thread. Termination and closing cancel the shared token source, which
 * wakes both the producer and the consumer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Basic DataModelReaderBase
    /// </summary>
    [DebuggerDisplay("{GetType().Name} {AqlText}")]
    public class DataModelReaderBase : ProcessorBase
    {
        private readonly string AqlText;

        /// <summary>
        /// Shared by the producer's Add and the consumer's enumeration, so cancelling it ends both
        /// sides.
        /// </summary>
        private readonly CancellationTokenSource CancelTokenSource = JaldaLinContext.CreateTaskTokenSource();

        /// <summary>
        /// Read by OnInitialize, so it must be assigned before initialization.
        /// </summary>
        internal Selmerel.Transfer.DataModelDocumentBase DataModel;

        internal DataPreviewSettings DataPreviewSettings;
        
        private readonly IServerComponentHost Host;

        /// <summary>
        /// With a capacity of 500, Pipeline_ReturnRecord blocks in Add while the consumer lags,
        /// until space frees up or the token is cancelled.
        /// </summary>
        private readonly BlockingCollection<IDataObject> ItemsToReturn = new BlockingCollection<IDataObject>(500);

        /// <summary>
        /// For each element of the preview action's outbound meta, holds its position in Schema, or
        /// -1 when the element cannot be read.
        /// </summary>
        private int[] IndexMap;

        private IPreviewPipeline Pipeline;

        public DataModelReaderBase(IServerComponentHost host, string aqlText, IDbConnection connection)
        {
            AqlText = aqlText;
            Host = host;
        }

        public IMetaObject Schema { get; private set; }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            var builder = new AqlDataflowBuilder(new DataModelInfo(Host, DataModel), AqlText, null,
                null, null, null);
            var doc = builder.Build();
            
            // Only source actions whose item data carries database info get the model's
            // DbConnectInfo parameter.
            foreach (var action in doc.Actions.Where(item => item.ItemData is IHasDbInfo && item.IsSource))
            {
                doc.SetParameterValue(action.Name, "DbConnectInfo", DataModel.DbInfo);
            }

            // A null DataPreviewSettings falls back to defaults; a supplied object is used as is
            // and has its ActionName and PreviewType overwritten below.
            var previewSettings = DataPreviewSettings ?? new DataPreviewSettings();
            var job = new Job(doc, doc.Name, null, true)
            {
                IsPreview = true,
                PreviewSettings = previewSettings,
                CancellationTokenSource = JaldaLinContext.CreateTaskTokenSource(),
                JobOptions = { PushdownOption = PushdownOption.SourceAndTarget }
            };
            job.PreviewSettings.ActionName = doc.PreviewAction.Name;
            job.PreviewSettings.PreviewType = DataPreviewType.RawData;
            
             // Schema and IndexMap must exist before the pipeline is created and started, because
             // Pipeline_ReturnRecord reads both.
             Schema = GetSchema(doc.PreviewAction.OutboundMeta);

             var monitoringInfo = new DataflowMonitoringInfo();

             Pipeline = DataflowPipelineServerPreview.Create(doc, doc.PreviewAction.Name, job, monitoringInfo);
             Pipeline.UnhandledException += Pipeline_UnhandledException;
             Pipeline.ReturnRecord += Pipeline_ReturnRecord;
             Pipeline.Completed += Pipeline_Completed;
             Pipeline.Initialize();
        }

        /// <summary>
        /// Example: elements A (readable), B (not readable), C (readable) give IndexMap [0, -1, 1]
        /// and a Schema holding A and C.
        /// </summary>
        private IMetaObject GetSchema(IMetaObject meta)
        {
            IndexMap = new int[meta.Elements.Count];
            var field = 0;
            var newMeta = new MetaObject(meta.Name);
            for (var i = 0; i < meta.Elements.Count; i++)
            {
                // The cast requires every element to implement IMetaElementWithReadWrite; any
                // other element throws InvalidCastException.
                var element = (IMetaElementWithReadWrite) meta.Elements[i];
                if (!element.CanRead)
                {
                    IndexMap[i] = -1;
                }
                else
                {
                    IndexMap[i] = field++;
                    newMeta.Elements.Add(new MetaElement(element));
                }
            }

            return newMeta;
        }

        private void Pipeline_Completed(object sender, EventArgs e)
        {
            // Marking the queue complete lets the consuming enumeration finish once the remaining
            // items are taken.
            ItemsToReturn.CompleteAdding();
        }

        private void Pipeline_ReturnRecord(object sender, ReturnRecordEventArgs e)
        {
            // Records that arrive after termination has begun are dropped.
            if (IsTerminating)
                return;

            try
            {
                var source = e.Processed;
                var transformed = new SlimDataObject(Schema);
                for (var i = 0; i < source.Meta.Elements.Count; i++)
                {
                    var fieldPosition = IndexMap[i];
                    if (fieldPosition >= 0) transformed.SetValue(fieldPosition, source.GetValue(i));
                }

                // If the token is cancelled while Add waits for space, OperationCanceledException
                // is thrown and reported by the catch below.
                ItemsToReturn.Add(transformed, CancelTokenSource.Token);
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        private void Pipeline_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        [SuppressMessage("ReSharper", "IteratorNeverReturns")]
        public IEnumerator<IDataObject> GetEnumerator()
        {
            try
            {
                Pipeline.Start();
                return
                    ItemsToReturn.GetConsumingEnumerable(CancelTokenSource.Token)
                        .TakeWhile(_ => !IsTerminating && !CancelTokenSource.IsCancellationRequested)
                        .GetEnumerator();
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }

            return null;
        }

        protected override void OnTerminate()
        {
            // Cancels before base termination so that Add and consuming calls blocked on the queue
            // wake up.
            CancelTokenSource.Cancel();
            base.OnTerminate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }

        protected override void OnClose()
        {
            // Pipeline is null when OnInitialize never ran, hence the null-conditional calls.
            CancelTokenSource?.Cancel();
            Pipeline?.Dispose();
            base.OnClose();
        }
    }
}
