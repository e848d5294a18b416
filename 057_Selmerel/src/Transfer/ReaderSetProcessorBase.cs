/*
 * Set processor that creates a reader for each incoming task, reads all its records and raises one
 * task-completed event per record. Each record is wrapped in an output built from the item's
 * outbound meta, with the task's first mapped reference in slot 0 and the read record in slot 1. A
 * ReaderException becomes an output whose error record carries the message, except under the API
 * runtime, where it is raised as unhandled like any other exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal abstract class ReaderSetProcessorBase : AsyncSetProcessorBase
    {
        protected DataflowItemDataWithLayout ItemData;
        private PrevRecord PreviousRecord;

        public ReaderSetProcessorBase(DataflowRuntimeContext context, DataflowItemDataWithLayout itemData)
            : base(itemData.Name)
        {
            Context = context;
            ItemData = itemData;
        }

        public override void Process(IDataflowTask task)
        {
            try
            {
                // ReadRecords is lazy, so the reader is created, and its exceptions surface, only
                // while this loop runs.
                foreach (var obj in ReadRecords(task))
                {
                    RaiseTaskCompleted(obj);
                }
            }
            catch (ReaderException ex)
            {
                HandleReaderException(ex);
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        private void HandleReaderException(ReaderException ex)
        {
            if (Context is DataflowRuntimeContext { IsApiRuntime: true })
            {
                RaiseUnhandledException(ex);
                return;
            }

            // Records raised before the failure stay raised, and the error record follows them.
            var record = BuildErrorObject(ex.Message);
            RaiseTaskCompleted(record);
        }

        private RecordObject BuildErrorObject(string message)
        {
            var output       = new RecordObject(ItemData.OutboundMeta, Context);
            // The error record takes slot 0, which normally holds the task's mapped reference, and
            // gets the message in its Messages.
            var errorRecord  = new RecordObject(ItemData.OutboundMeta.GetReferencedAt(0), Context);

            errorRecord.Messages.Add(message);

            output.SetReferenced(errorRecord, 0);

            return output;
        }

        protected abstract IReader CreateReader(IDataflowTask task);

        protected virtual IEnumerable<IDataObject> ReadRecords(IDataflowTask task)
        {
            // The using declaration disposes the reader when enumeration ends or is abandoned.
            using var reader = CreateReader(task);
            reader.UnhandledException += (a, e) => RaiseUnhandledException(e);
            reader.Initialize();

            foreach (var record in reader) 
            {
                // Records from an EmailReaderPop3 take the email path, which clears the second
                // value of the slot-0 record; every other reader uses BuildOutput.
                yield return reader is EmailReaderPop3 ? BuildOutputForEmail(task, record) : BuildOutput(task, record);
            }
        }

        protected virtual RecordObject BuildOutput(IDataflowTask task, RecordObject obj)
        {
            return CreateOutput(task, obj, false);
        }
        
        protected virtual RecordObject BuildOutputForEmail(IDataflowTask task, RecordObject obj)
        {
            return CreateOutput(task, obj, true);
        }
        
        private RecordObject CreateOutput(IDataflowTask task, RecordObject obj, bool setMessageId)
        {
            var output = new RecordObject(ItemData.OutboundMeta, Context);

            // The read record's meta is replaced with the outbound meta's slot-1 referenced meta
            // before the record is attached.
            obj.Meta = ItemData.OutboundMeta.GetReferencedAt(1);
            output.SetReferenced(obj, 1);            
            
            if (setMessageId)
            {
                var relationObj = new RecordObject(task.Mapped.GetReferenced(0));
                relationObj.Values[1] = null;
                output.SetReferenced(relationObj, 0);
            }
            else
            {
                output.SetReferenced(task.Mapped.GetReferenced(0), 0);
            }

            return output;
        }

        private class PrevRecord
        {
            public List<RecordObject> PrevResult;
            public string TaskValue;
        }
    }
}
