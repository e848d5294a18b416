/*
 * Keeps the written RecordObject references in a list instead of serializing them. Length is the
 * list count, and the record index passed to OnWrite is ignored.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    internal class BulkLoadDataContainerRecordList : BulkLoadDataContainerBase
    {
        internal readonly List<RecordObject> Records = new List<RecordObject>();

        public BulkLoadDataContainerRecordList(TableWriterContext writerContext) : base(writerContext)
        {
        }

        public override bool IsOpen => true;
        public override long Length => Records.Count;

        protected override void OnWrite(RecordObject obj, int index)
        {
            Records.Add(obj);
        }
    }
}
