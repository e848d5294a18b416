/*
 * Aggregates sorted input like AggregateProcessorSorted, but merges each group with the aggregate
 * stored from earlier runs. For every new key it asks IncrementalAggregateFileManager for the
 * stored aggregate or for a fresh one marked Insert. When the key changes, it writes the finished
 * aggregate to the manager's new file before raising it downstream.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class AggregateProcessorIncremental
	: AggregateProcessorSorted
{
	private IncrementalAggregateFileManager FileManager;

	public AggregateProcessorIncremental(DataflowItemDataAggregate aggregate, DataflowRuntimeContext context)
		: base(aggregate, context)
	{
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		FileManager = new IncrementalAggregateFileManager(Aggregate, Context);
		// Errors from the manager are re-raised as this processor's own.
		FileManager.UnhandledException += FileManager_UnhandledException;
		FileManager.Initialize();
	}

	private void FileManager_UnhandledException(object sender, UnhandledErrorEventArgs e)
	{
		RaiseUnhandledException(e);
	}

	public override void Process(IDataflowTask task)
	{
		var rec = task.Mapped = Processor.Process(task.Mapped);

		if (CurrentAggregate == null)
		{
			CurrentAggregate = FileManager.GetMatchingRecord(rec);
			CurrentAggregate.UpdateRecord(rec);
		}
		else
		{
			if (AreEqual(task.Mapped, CurrentAggregate))
			{
				CurrentAggregate.UpdateRecord(rec);
			}
			else
			{
				FileManager.Write(CurrentAggregate);
				RaiseTaskCompleted(CurrentAggregate.GetRecord());

				CurrentAggregate = FileManager.GetMatchingRecord(rec);
				CurrentAggregate.UpdateRecord(rec);
			}
		}
	}

	protected override void OnClose()
	{
		FileManager?.Close();
		base.OnClose();
	}

	protected override void OnTerminate()
	{
		FileManager?.Terminate();
		base.OnTerminate();
	}
}
