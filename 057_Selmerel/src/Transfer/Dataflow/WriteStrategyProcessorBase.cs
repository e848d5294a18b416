/*
 * Provides the shared runtime for write strategy nodes. Process extracts the input record from the
 * task's mapped record and hands it to the subclass's ProcessRecord, and subclasses call Release
 * for each tagged record they send out. For a single output port the record goes out as is;
 * otherwise it is wrapped in a container record whose child slot is chosen from the record's write
 * action.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;

namespace Selmerel.Transfer.Dataflow
{
    internal abstract class WriteStrategyProcessorBase : AsyncSetProcessorBase
    {
        protected DataflowItemDataWriteStrategyBase Strategy { get; set; }

        protected WriteStrategyProcessorBase(IFlowRuntimeContext context, DataflowItemDataWriteStrategyBase strategy) 
            : base(strategy.Name)
        {
            Context = context;
            Strategy = strategy;
        }

        /// <summary>
        /// Each call emits one output record, and a single ProcessRecord call may release none, one
        /// or several.
        /// </summary>
        public virtual void Release(RecordObject record)
        {
            var outRecord = BuildOutputRecord(record);
            RaiseTaskCompleted(outRecord, false);
        }

        protected RecordObject BuildOutputRecord(RecordObject record)
        {
            RecordObject outRecord;

            if (Strategy.OutputPortType == WritePortType.Single)
            {
                outRecord = record;
            }
            else
            {
                // The container comes from the context's cache for the outbound meta, and the
                // record is retyped to the chosen port's child meta before being attached at that
                // index.
                outRecord = Context.GetFromCacheOrCreate(Strategy.OutboundMeta);

                var referencedIndex = GetReferencedIndex(record.WriteStrategyAction);

                record.Meta = outRecord.Meta.GetReferencedAt(referencedIndex);
                outRecord.SetReferenced(record, referencedIndex);
            }

            return outRecord;
        }

        /// <summary>
        /// Maps an action to the port index recorded when the outbound meta was built, and all
        /// three skip kinds share the skip port. A port absent from OutputPorts keeps -1, and any
        /// other action throws a TransferException naming it.
        /// </summary>
        private int GetReferencedIndex(WriteStrategyAction action)
        {
            switch (action)
            {
                case WriteStrategyAction.Skip:
                case WriteStrategyAction.SkipIdentical:
                case WriteStrategyAction.SkipConditionFailed:
                    return Strategy.SkipIndex;
                case WriteStrategyAction.Insert:
                    return Strategy.InsertIndex;
                case WriteStrategyAction.Delete:
                    return Strategy.DeleteIndex;
                case WriteStrategyAction.Update:
                    return Strategy.UpdateIndex;
                case WriteStrategyAction.Upsert:
                    return Strategy.UpsertIndex;
                case WriteStrategyAction.Error:
                    return Strategy.ErrorIndex;
                default:
                    throw new TransferException(string.Format(Localizable.Messages.UnexpectedWriteStrategyActionP0.Text, action), Name);
            }
        }

        protected abstract void ProcessRecord(RecordObject record);

        public override void Process(IDataflowTask task)
        {
            var record = GetInputRecord(task);

            ProcessRecord(record);
        }

        /// <summary>
        /// Takes the mapped record directly when the input index is -1, as for single-port nodes,
        /// and otherwise takes its child at index 0, the Input slot of multi-port metas.
        /// </summary>
        protected RecordObject GetInputRecord(IDataflowTask task)
        {
            // Find the incoming record from referenced or not (incoming from setContainer)
            var record = Strategy.InputReferencedIndex is -1
                ? task.Mapped
                : (RecordObject)task.Mapped.GetReferenced(Strategy.InputReferencedIndex);
            return record;
        }
    }
}
