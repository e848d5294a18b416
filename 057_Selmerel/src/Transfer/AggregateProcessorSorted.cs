/*
 * Aggregates input that arrives sorted by the first key comparer. Consecutive records with equal
 * keys are folded into one AggregateRecord, which is raised when a different key arrives or at end
 * of input. Equal keys must be adjacent in the input; otherwise the same key is raised more than
 * once.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class AggregateProcessorSorted
	: ExpressionListSetProcessor
{
	protected readonly DataflowItemDataAggregate Aggregate;
	private readonly KeyComparer Comparer;
	private readonly AggregateMapperLayout Layout;

	protected AggregateRecord? CurrentAggregate;

	public AggregateProcessorSorted(DataflowItemDataAggregate aggregate, DataflowRuntimeContext context) : base(
		context, aggregate)
	{
		Context = context;
		Aggregate = aggregate;
		Layout = aggregate.Layout as AggregateMapperLayout;
		Comparer = aggregate.GetComparers()[0];
	}

	public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
	{
		if (CurrentAggregate != null)
		{
			RaiseTaskCompleted(CurrentAggregate.GetRecord());
			CurrentAggregate = null;
		}
	}

	public override void Process(IDataflowTask task)
	{
		task.Mapped = Processor.Process(task.Mapped);

		if (CurrentAggregate == null)
		{
			CurrentAggregate = new AggregateRecord(Layout, Context);
			CurrentAggregate.UpdateRecord(task.Mapped);
		}
		else
		{
			if (AreEqual(task.Mapped, CurrentAggregate))
			{
				CurrentAggregate.UpdateRecord(task.Mapped);
			}
			else
			{
				// Example: for keys A, A, B, the aggregate for A is raised when B arrives, and B
				// is raised by EndOfInput.
				RaiseTaskCompleted(CurrentAggregate.GetRecord());

				CurrentAggregate = new AggregateRecord(Layout, Context);
				CurrentAggregate.UpdateRecord(task.Mapped);
			}
		}
	}

	protected bool AreEqual(RecordObject recordObject, AggregateRecord record)
	{
		return Comparer.Compare(recordObject, record) == 0;
	}
}
