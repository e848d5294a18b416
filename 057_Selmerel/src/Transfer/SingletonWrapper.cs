/*
 * Wraps a reader as a single processor that reads one record during initialization and returns
 * that same record from every Process call, whatever the input.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class SingletonWrapper : WrapperBase, ISingleProcessor
    {
        private readonly IReader Reader;
        private readonly IMetaObject RecordMeta;
        private RecordObject Record;

        public SingletonWrapper(FlowDocumentItemAction action, IReader reader, IMetaObject meta)
            : base(action, reader)
        {
            Reader = reader;
            RecordMeta = meta;
        }

        protected override void OnInitialize()
        {
            try
            {
                base.OnInitialize();
                Record = Reader.Process();
                // An empty reader yields a blank record of the given meta, so Process does not
                // return null after initialization.
                if (Record == null)
                {
                    Record = new RecordObject(RecordMeta, Context);
                }
            }
            finally
            {
                // The reader is closed even when the read fails.
                Reader.Close();
            }
        }

        public object Process(RecordObject mapped)
        {
            return Record;
        }
    }
}
