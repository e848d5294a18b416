/*
 * Counts in memory from StartValue by Step, using Interlocked.Add so concurrent callers get
 * distinct values. For example, start 10 and step 5 yield 15, then 20.
 */
using System.Threading;

namespace Selmerel.Transfer.Dataflow
{
    internal class MemorySequenceGenerator : ProcessorBase, ISequenceGenerator
    {
        private long _Current;

        public MemorySequenceGenerator(long startValue, long step)
        {
            StartValue = startValue;
            _Current = StartValue;
            Step = step;

            // A negative step is clamped to zero, which makes every Next return the start value.
            if (Step < 0)
            {
                Step = 0;
            }
        }

        public override void Reset()
        {
        }

        public long Next()
        {
            return Interlocked.Add(ref _Current, Step);
        }

        public long StartValue { get; set; }

        public long Step { get; set; }

        public long Current => _Current;
    }
}
