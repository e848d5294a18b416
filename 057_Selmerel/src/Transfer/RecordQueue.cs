/*
 * Persisted queue of records that puts the shared record metadata back on each record it hands
 * out, through both Dequeue and enumeration, so that field access by index works on records that
 * come back from the queue.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System.Collections.Generic;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    class RecordQueue : PersistedQueue<RecordObject>
    {
        private IMetaObject Meta;
        public RecordQueue(IFlowRuntimeContext context, IMetaObject meta) : base(context, 1000)
        {
            Meta = meta;
        }

        public override RecordObject Dequeue()
        {
            var result = base.Dequeue();

            result.Meta = Meta;
            return result;
        }

        public override IEnumerator<RecordObject> GetEnumerator()
        {
            foreach (var item in QueueImp)
            {
                item.Value.Meta = Meta;
                yield return item.Value;
            }
        }
    }
}
