/*
 * Writes records to a binary file and returns each one's starting byte offset. The offset is
 * captured under the same lock as the write, so the two match.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	internal class IndexedRecordWriter : BinaryRecordWriter
	{
        public IndexedRecordWriter(string filePath) : base(filePath) { }

        public long WriteIndexedRecord(RecordObject record)
        {
            lock (_Locker)
            {
                var offset = Position;
                base.Write(record);
                return offset;
            }
        }
    }
}
