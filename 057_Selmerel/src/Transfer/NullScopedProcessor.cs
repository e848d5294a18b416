/*
 * A pass-through scoped processor. It creates a plain ScopedProcessorContext, hands each task's
 * mapped record to that context at index 0, and on Release returns whatever the context releases
 * for the transaction.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	class NullScopedProcessor : AsyncProcessorBase, IScopedProcessor
	{
		public NullScopedProcessor(string name) : base(name) {}

		public override IScopedProcessContext CreateContext()
		{
			return new ScopedProcessorContext();
		}

		public override void ProcessScoped(IRtDataflowTask task, IScopedProcessContext rtc)
		{
			rtc.Process(task.Mapped, 0, null);
		}
		
		public override IEnumerable<IDataObject> Release(IScopedProcessContext rtc, RtTransactionContext tc)
		{
			return rtc.Release(tc);
		}
	}
}
