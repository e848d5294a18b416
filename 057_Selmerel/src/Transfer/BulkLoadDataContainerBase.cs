/*
 * Base for containers that gather records for a bulk load. The constructor copies the layout,
 * database info, destination writer and writeable field indexes from the writer context. Write
 * serializes calls under a lock, numbers each record from zero and passes it to the subclass's
 * OnWrite, and terminating closes the container.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal abstract class BulkLoadDataContainerBase : ProcessorBase, IFlowProcessor, IBulkLoadDataContainer
    {
        public abstract long Length { get; }

        protected readonly DatabaseInfo DbInfo;
        protected readonly TableWriterContext WriterContext;
        protected DbWriterBase DbWriter;
        protected DbLayout Layout;
        protected SortedDictionary<int, int> WriteableFieldIndexes;

        public abstract bool IsOpen { get; }

        public int WrittenCount { get; private set; }

        private readonly object _Locker = new object();

        protected BulkLoadDataContainerBase(TableWriterContext writerContext)
        {
            WriterContext = writerContext;

            Layout = writerContext.DbLayout;
            DbInfo = writerContext.DbInfo;
            DbWriter = writerContext.DbWriter;
            WriteableFieldIndexes = writerContext.WriteableFieldIndexes;
        }

        /// <summary>
        /// WrittenCount is incremented before OnWrite, so the first record gets index 0 and a
        /// record whose write throws still counts. Any exception is rethrown as a TransferException
        /// that wraps the original.
        /// </summary>
        public void Write(RecordObject obj)
        {
            lock (_Locker)
            {
                try
                {
                    var currentIndex = WrittenCount++;
                    OnWrite(obj, currentIndex);
                }
                catch (Exception e)
                {
                    throw new TransferException(e.Message, e);
                }
            }
        }

        public virtual void Cleanup()
        {
        }

        protected abstract void OnWrite(RecordObject obj, int index);

        protected override void OnTerminate()
        {
            Close();
            base.OnTerminate();
        }
    }
}
