/*
 * Hands out numbers from a persisted counter in blocks. When the local block runs out,
 * PersistedSequence reserves the next BatchSize times Step values, and Next counts through them
 * under a lock.
 */
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    public class DatabaseSequenceGenerator : ProcessorBase, ISequenceGenerator
    {
        public long _Current = 0;
        private long _LastBatchEnd = 0;
        private readonly object _Locker = new object();
        
        public DatabaseSequenceGenerator(PersistedSequence sequence)
        {
            Sequence = sequence;
            StartValue = _Current = sequence.CurrentValue;
            Step = sequence.Step;
        }
        
        private PersistedSequence Sequence { get; }

        private void GetNextBatch()
        {
            _LastBatchEnd = Sequence.RetrieveNextBatch();
            // This steps back to the start of the block. With a stored value of 100, BatchSize 100
            // and Step 1, the batch call returns 200, so _Current becomes 100 and Next yields 101
            // through 200.
            _Current = _LastBatchEnd - (Sequence.BatchSize * Step);
        }

        public long Current => _Current;

        public long Next()
        {
            lock (_Locker)
            {
              if (_Current >= _LastBatchEnd)
              {
                  GetNextBatch();
              }

              _Current += Step;
             
              return _Current;
            }    
        }

        public long StartValue { get; set; }

        public long Step { get; set; }
    }
}
