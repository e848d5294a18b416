/*
 * Runs a relational join in scoped mode. Each scope gets a RealTimeContextJoin that buffers rows
 * by map group, and Release returns that context's joined rows for the processor's join type. The
 * key comparer is built at initialization, and close and terminate do nothing here.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    class JoinProcessorRt : RelationalJoinProcessorBase, IScopedProcessor
    {
        public JoinProcessorRt(DataflowRuntimeContext context, DataflowItemDataRelationalJoin join)
            : base(context, join, join.JoinType)
        {
        }

		public override IScopedProcessContext CreateContext()
		{
			return new RealTimeContextJoin(this);
		}

		public override void ProcessScoped(IRtDataflowTask task, IScopedProcessContext rtc)
		{
			((RealTimeContextJoin)rtc).Process(task.Mapped, task.MapGroupIndex, task);
		}

        public override IEnumerable<IDataObject> Release(IScopedProcessContext rtc, RtTransactionContext tc)
        {
            return rtc.Release(tc);
        }

        protected override void OnInitialize()
        {
            // The context matches rows with Processor.Comparer, so this must run before any scope
            // is released.
            BuildComparer();
        }

        protected override void OnClose()
        {
        }

        protected override void OnTerminate()
        {
        }
    }
}
