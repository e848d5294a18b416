using System;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Tree map processor that runs preceding single-step processors for each record before mapping
    /// it.
    /// </summary>
    internal class FlowTreeMapProcessor : TreeMapProcessor
    {
        readonly ParallelOptions pOptions;
        public FlowTreeMapProcessor(FlowTreeMapper mapper, DataflowChainItemBase item) : base(mapper, item)
        {
            if (item != null)
                Name = item.Name;
            
            Mapper = mapper;
            
            // Parallelism is half the processors, never below 2; 8 cores give 4.
            pOptions = new ParallelOptions() { MaxDegreeOfParallelism = Math.Max(2, Environment.ProcessorCount / 2) };
        }

        protected FlowTreeMapper Mapper { get; set; }

        protected override void MapPredecessors(TreeMapObject tmo, IDataflowTask task)
        {
            if (ChainItem == null || ChainItem.PrecedingSingleProcessors.Count == 0)
                return;

            var processed = task.Processed;

            // Only predecessors that this tree node lists directly are run, in chain order.
            var processors = ChainItem.PrecedingSingleProcessors
                .Where(item => tmo.DirectPredecessors.ContainsKey(item.Name));
                
            foreach (var item in processors)
            {
                ProcessItem((IFlowPipelineTask)task, processed, item);
            }
        }

        /// <summary>
        /// Executes the given preceding item, only if conditions for its execution match.
        /// </summary>
        /// <param name="task">Dataflow task</param>
        /// <param name="processed">Processed object</param>
        /// <param name="item">Preceding item to be executed</param>
        private static void ProcessItem(IFlowPipelineTask task, IDataObject processed, DataflowChainItemBase item)
        {
            // If this preceding item doesn't have anchor, process it 
            // with record passed to this function.
            if (item.Anchor == null)
            {
                task.Processed = processed;
                item.Process(task);
                return;
            }

            ObjectPath proc;
            // Uses the path an object already carries, else builds one from the object.
            proc = processed is CDataObject cDataObject ? cDataObject.Path : new ObjectPath(processed);

            // If anchor of this preceding item is either self or descendent, continue
            // executing with given record, otherwise skip it.
            task.Processed = processed;
            if (PrecedingAnchorIsSelfOrDescendent(item, proc))
            {
                item.Process(task);
                return;
            }

            // If anchor of this preceding item is either parent or sibling, traverse
            // to immediate parent record, and continue processing until conditions match
            // or top is reached.
            var obj = processed;
            var path = proc;
            // Walks up to the parent matching the anchor; if none matches, the topmost object is
            // processed.
            while (obj.Parent != null)
            {
                obj = obj.Parent;
                path = path.GetParentPath();
                if (PrecedingAnchorIsAncestorOrSibling(item, obj, path))
                    break;
            }

            task.Processed = obj;
            item.Process(task);
        }

        private static bool PrecedingAnchorIsAncestorOrSibling(DataflowChainItemBase item, IDataObject ancestor, ObjectPath ancPath)
        {
            return ancestor.Meta == item.Anchor.Meta || (ancPath != null && ancPath.IsAncestorOf(item.Anchor));
        }

        private static bool PrecedingAnchorIsSelfOrDescendent(DataflowChainItemBase item, ObjectPath path)
        {
            return item.Anchor == path || path.IsAncestorOf(item.Anchor);
        }

        protected override IDataflowTask CreateTask(IDataObject source, RecordObject destination, ITreeMapper mapper)
        {
            var topParent = source.GetTop();
            DataflowTask task;
            // Takes a pooled task when a pool is available; otherwise a new one is made with the
            // same values.
            task = ChainItem?.SharedResources?.TaskPool?.Take(topParent as DocumentInstance, source, destination);
            if (task == null)
            {
                task = new DataflowTask();
                task.SetValues(topParent as DocumentInstance, source, destination);
            }

            task.Step = ChainItem;

            return task;
        }
    }
}
