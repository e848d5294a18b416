/*
 * Pass-through processors. The set version completes each task with its mapped record unchanged
 * and signals completion at end of input. The single version returns the mapped record as it is.
 */
namespace Selmerel.Transfer
{
    internal class NullSetProcessor : AsyncSetProcessorBase
    {
        public NullSetProcessor(string name) : base(name)
        {
        }
        
        public override void Process(IDataflowTask task)
        {
            task.Processed = task.Mapped;
            RaiseTaskCompleted(task.Processed);
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // Completion is raised before the base end-of-input handling runs.
            RaiseCompleted();
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }
    }
	
	internal class NullSingleProcessor : SingleProcessorBase
	{
		public NullSingleProcessor(string name) : base(name)
		{
		}

        public override object Process(RecordObject mapped)
        {
            return mapped;
        }
    }
}
