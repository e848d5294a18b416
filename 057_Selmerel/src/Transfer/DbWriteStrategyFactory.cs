/*
 * Chooses the write strategy for a database writer. A port list always yields a tagged-action
 * strategy. Otherwise the writer option's strategy type decides, and Synchronize falls back to the
 * custom strategy when the layout cannot synchronize.
 */
using Selmerel.Localization;

namespace Selmerel.Transfer;

internal static class DbWriteStrategyFactory
{
	public static DbWriteStrategyBase Create(DbWriterBase writer, DbLayout layout, IFlowRuntimeContext context)
	{
		// The public path always allows synchronization, so only the layout can rule it out.
		return Create(writer, layout, canSynchronize: true, context);
	}

	public static DbWriteStrategyBase Create(DbWriterBase writer, DbLayout layout,
		Dataflow.WritePorts[] writePorts)
	{
		DbWriteStrategyBase strategy = new DbWriteStrategyApplyTaggedAction(writer, layout, writePorts, writer.Context);

		return strategy;
	}

	private static DbWriteStrategyBase Create(DbWriterBase writer, DbLayout layout, bool canSynchronize, IFlowRuntimeContext context)
	{
		// An unknown strategy type throws a TransferException that names it.
		DbWriteStrategyBase strategy = layout.WriterOptions.WriteStrategy switch
		{
			DbWriteStrategyType.AlwaysInsert =>      new DbWriteStrategyAlwaysInsert(writer, layout, writer.Context),
			DbWriteStrategyType.ApplyIncrementalRead => new DbWriteStrategyApplyTaggedAction(writer, layout, writer.Context),
			DbWriteStrategyType.Synchronize =>       layout.CanSynchronize && canSynchronize ? new DbWriteStrategySynchronize(writer, layout, writer.Context) : new DbWriteStrategyCustom(writer, layout, writer.Context),
			_ => throw new TransferException(string.Format(Localizable.Messages.InvalidOrUnsupportedUpdateStrategyP0.Text, layout.WriterOptions.WriteStrategy), null)
		};

		return strategy;
	}
}
