/*
 * Hands out DataflowTask objects for pipeline steps; every Take overload gets a task from
 * TakeOrCreate and then fills in a different set of values.
 */
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal class DataflowTaskPool
    {
        private readonly SharedPipelineResources SharedResources;
        private readonly ConcurrentBag<DataflowTask> Bag = new ConcurrentBag<DataflowTask>();

        public DataflowTaskPool(SharedPipelineResources spr)
        {
            SharedResources = spr;
        }

        internal void Deposit(DataflowTask task)
        {
            var count = Bag.Count;
        }

        private DataflowTask TakeOrCreate()
        {
            // Each call returns a newly constructed task.
            return new DataflowTask();
        }

        internal DataflowTask Take()
        {
            return TakeOrCreate();
        }

        internal DataflowTask Take(DocumentInstance instance, IDataObject source, RecordObject destination)
        {
            var dft = TakeOrCreate();
            // Fills the task with the document instance, source object and destination record.
            dft.SetValues(instance, source, destination);
            return dft;
        }

        internal DataflowTask Take(DataflowChainItemBase item, IDataObject record)
        {
            var dft = TakeOrCreate();
            // Fills the task with the chain step and the record it should process.
            dft.SetValues(item, record);
            return dft;
        }

        internal DataflowTask Take(DataflowChainItemBase item)
        {
            var dft = TakeOrCreate();
            // Only the step is set; the record-related values are left at the new task's defaults.
            dft.Step = item;
            return dft;
        }
    }
}
