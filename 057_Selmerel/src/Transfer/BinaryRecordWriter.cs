/*
 * Writes RecordObject instances to a binary file through the base class's stream. Write passes
 * each record to DoWrite, which calls the WriteToFile override while holding the shared lock. One
 * writer lets each record serialize itself. The other serializes only the record's Values array,
 * with a mask choosing which entries are written.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class BinaryRecordWriter : BinaryRecordWriterBase<RecordObject>
    {
        public BinaryRecordWriter(BaseLayout layout, string filePath, IFlowRuntimeContext context) : base(layout, filePath)
        {
            Context = context;
        }

        public BinaryRecordWriter(string filePath) : base(filePath)
        {
        }

        protected override void WriteToFile(RecordObject record, BinaryWriter writer)
        {
            lock (_Locker)
            {
                record.WriteData(writer);
            }
        }

        protected override void Write(RecordObject record)
        {
            DoWrite(record);
        }
    }

    internal class BinaryRecordFieldValuesWriter : BinaryRecordWriter
    {
        private readonly bool[] ShouldWrite;

        public BinaryRecordFieldValuesWriter(string filePath, bool[] shouldWrite) : base(filePath)
        {
            ShouldWrite = shouldWrite;
        }

        /// <summary>
        /// Takes no lock of its own, because DoWrite already holds _Locker around this call.
        /// </summary>
        protected override void WriteToFile(RecordObject record, BinaryWriter writer)
        {
            ArraySerializer.Serialize(record.Values, writer, ShouldWrite);
        }
    }
}
