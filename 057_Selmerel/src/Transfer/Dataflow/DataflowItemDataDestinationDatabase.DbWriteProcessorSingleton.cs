/*
 * Database writer that forces single-row inserts and raises processor completion after every
 * record.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	internal class DbwriteProcessorSingleton : DbWriteProcessor
	{
		public DbwriteProcessorSingleton(DataflowRuntimeContext context, DataflowItemDataDestinationDatabase dest)
			: base(context, dest)
		{
		}

		protected override void OnInitialize()
		{
			// This is set before the base initialize copies the writer options, so the copy
			// carries it.
			Dest.DbWriterOptions.InsertOptions = InsertOptions.SingleInsert;
			base.OnInitialize();
		}

		public override void Process(IDataflowTask task)
		{
			base.Process(task);
			RaiseCompleted();
		}
	}
}
