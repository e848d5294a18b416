/*
 * Emits at most one record: the first task whose BuildOutput result is non-null is raised as
 * completed, and later tasks are ignored.
 */
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    public class RestRequestProcessor(DataflowItemDataRestRequest dataflowItemDataRestInput, DataflowRuntimeContext context)
        : RestRequestProcessorBase(dataflowItemDataRestInput, context)
    {
        private bool _ReturnedOnce;

        public override void Process(IDataflowTask task)
        {
            if (_ReturnedOnce)
                return;

            var record = BuildOutput(task);

            // A task with no mapped record leaves the flag unset, so a later task can still
            // produce the record.
            if (record != null)
            {
                _ReturnedOnce = true;
                RaiseTaskCompleted(record);
            }
        }
    }
}
