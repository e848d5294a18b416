/*
 * Adapts an object reader into a record reader for the flow. Each Process call reads one object
 * and turns it into a record with the action's outbound conversion, and enumeration repeats this
 * until the reader returns null. Peeking and key matching are not supported and throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class ObjectProcessorWrapperReader : ObjectProcessorWrapperBase, IReader
    {
        public ObjectProcessorWrapperReader(FlowDocumentItemAction data, IObjectReader reader) : base(data, (IProcessor)reader)
        {
            
        }
		
        private IObjectReader Reader => (IObjectReader)Processor;

        public List<int> KeyFieldIndexes { get; } = new List<int>();

        /// <summary>
        /// Reports 0 when the wrapped reader cannot report progress.
        /// </summary>
        public int PercentComplete => CanProvidePercentComplete ? ((IProvidesPercentComplete)Reader).PercentComplete : 0;

        public bool CanProvidePercentComplete => Reader is IProvidesPercentComplete;

        public RecordObject Process()
        {
            var data = Reader.Read();
            // A null read means the reader is exhausted, and it ends enumeration below.
            if (data == null)
            {
                return null;
            }
            return new RecordObject(Action.OutboundToLorlavia(data), null);
        }

        public RecordObject PeekNextRecord()
        {
            throw new NotSupportedException();
        }

        public RecordList ProcessForMatchingKey()
        {
            throw new NotSupportedException();
        }

        public long ReadCostTicks { get; set; }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<RecordObject> GetEnumerator()
        {
            RecordObject record = null;
            // Each step calls Process, so enumerating consumes the underlying reader and stops at
            // the first null.
            while ((record = Process()) != null)
            {
                yield return record;
            }
        }
    }
}
