/*
 * Sends each scoped dataflow task to a runtime database writer, first reshaping the mapped record
 * unless the port writes one output per action. Initialization creates that writer, and context
 * creation and release are handed to it.
 */
using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow
{
	internal class DbWriteProcessorRt : DbWriteProcessorBase, IScopedProcessor
	{
		private IScopedProcessor RtWriter { get; set; }

		public DbWriteProcessorRt(DataflowRuntimeContext context, DataflowItemDataDestinationDatabase dest) : base(context, dest) { }

		public override void ProcessScoped(IRtDataflowTask task, IScopedProcessContext rtc)
		{
			// The tag is set before branching so the task is also attached on the one-per-action
			// path.
			task.Mapped.Tag = task;

			if (Dest.PortType == WritePortType.OneForEachAction)
			{
				RtWriter.ProcessScoped(task, rtc);
				return;
			}

			// A null result drops the task without writing anything.
			var mapped = BuildOutput(task.Mapped, Dest, 0);

			if (mapped is null)
				return;

			// The rebuilt record replaces task.Mapped, so it needs the task tag too.
			mapped.Tag = task;
			task.Mapped = mapped;

			RtWriter.ProcessScoped(task, rtc);
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			var dbWriterRt = new DbWriterRt(Dest.Layout as DbLayout, Context);
			dbWriterRt.Initialize();
			Writer = dbWriterRt;
			// ProcessScoped, CreateContext and Release all depend on RtWriter, so OnInitialize
			// must run before any of them.
			RtWriter = dbWriterRt;
		}

		public override IScopedProcessContext CreateContext() => RtWriter.CreateContext();
		public override IEnumerable<IDataObject> Release(IScopedProcessContext rtc, RtTransactionContext tc) => RtWriter.Release(rtc, tc);
	}
}
