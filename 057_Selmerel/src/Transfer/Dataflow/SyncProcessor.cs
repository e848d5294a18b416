/*
 * Runtime processor for the sync step that forwards records and lifecycle calls to a
 * SyncProcessorEtl created during initialization. OnInitialize must run first: it copies the
 * step's connection, table and key fields into the writer options, creates the inner processor and
 * subscribes to its events. Every later call uses that processor.
 */
using System;
using System.Collections.Generic;
using Selmerel.Transfer.Server;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal class SyncProcessor : WriteStrategyProcessorBase, INotifiesCompletion
    {
        private readonly DataflowItemDataSync Sync;
        private SyncProcessorEtl Processor;

        public SyncProcessor(DataflowRuntimeContext context, DataflowItemDataSync sync) : base(context, sync)
        {
            Sync = sync;
        }

        void Processor_Completed(object sender, EventArgs e) => RaiseCompleted();

        /// <summary>
        /// A record is released only when the inner processor reports it done, not when
        /// ProcessRecord returns.
        /// </summary>
        void Processor_RecordCompleted(object sender, SyncEventArgs e) => Release(e.RecordObject);

        protected override void ProcessRecord(RecordObject record)
        {
            // Clears the parent and sets the meta from the step's layout before the record is
            // passed on.
            record.Parent = null;
            record.Meta = Sync.Layout.Meta;
            Processor.Process(record);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            Sync.DbLayout.WriterOptions.DbInfo = Sync.DbInfo;
            Sync.DbLayout.WriterOptions.TableInfo = Sync.TableInfo;

            // Cleared before adding so a repeated initialization does not duplicate keys.
            Sync.DbLayout.WriterOptions.KeyFields.Clear();
            Sync.DbLayout.WriterOptions.KeyFields.AddRange(Sync.KeyFields);

            Processor = new SyncProcessorEtl(Context, Sync);
            Processor.RecordCompleted += Processor_RecordCompleted;
            Processor.Completed += Processor_Completed;
            Processor.UnhandledException += (_, info) => RaiseUnhandledException(info);

            Processor.Initialize();
        }

        /// <summary>
        /// Terminate, Close and EndOfInput reach the inner processor before the base class.
        /// </summary>
        protected override void OnTerminate()
        {
            Processor.Terminate();
            base.OnTerminate();
        }

        protected override void OnClose()
        {
            Processor.Close();
            base.OnClose();
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            Processor.EndOfInput(completedPrecedingActions, endOfInputComplete);
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }
    }
}
