/*
 * Accumulates aggregate values per group of the fields at the info's group-by indexes, then yields
 * one result record per group. Records arrive through Add, either directly or from a background
 * consumer that drains a bounded queue. OnClose stops that queue and waits for the consumer before
 * GetRecords is used. With group-by indexes, the data sits in a tree with one level per group-by
 * field. Its leaves map the last field's value to an array of accumulators. Without group-by
 * indexes, a single array holds everything.
 */
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class AggregateDataKeeper
	: ProcessorBase
{
	/// <summary>
	/// Stands in for a null group-by value, because ConcurrentDictionary keys cannot be null.
	/// GetRecords turns keys that are this exact instance back into null.
	/// </summary>
	public const string NullValue = "___null___";

	#region Fields

	private readonly IAggregateNode TopNode;
	private bool _processingDone;
	/// <summary>
	/// The queue is bounded to 10,000 entries, so an Add to it blocks while the consumer is that
	/// far behind.
	/// </summary>
	private readonly BlockingCollection<RecordObject> RecordsToProcess = new(10_000);

	#endregion

	#region Constructors

	public AggregateDataKeeper(AggregateProcessor2Info info, IFlowRuntimeContext context) : base(info.Layout.Name)
	{
		Context = context;
		TopNode = info.GroupByIndexes.Length > 0 ? new AggregateNode(info) : new AggregateNodeWithoutGroupBy(info);
	}

	#endregion

	#region Methods

	protected override void OnInitialize()
	{
		base.OnInitialize();

		CallWithCancelAndException(() => AsyncHelpers.Start(StartConsuming, Context.CancellationToken));
	}

	private void StartConsuming()
	{
		try
		{
			// The loop ends when CompleteAdding has been called and the queue is empty, or it
			// throws on cancellation.
			foreach (var record in RecordsToProcess.GetConsumingEnumerable(Context.CancellationToken))
			{
				Add(record);
			}
		}
		catch (OperationCanceledException)
		{
			return;
		}
		catch (Exception e)
		{
			RaiseUnhandledException(e);
		}
		finally
		{
			_processingDone = true;
		}
	}

	protected override void OnClose()
	{
		if (!RecordsToProcess.IsAddingCompleted)
			CallWithCancelAndException(() => RecordsToProcess.CompleteAdding());

		// Polls every 100 ms until the consumer's finally block has run, so no record is still
		// being added when results are read.
		while (!_processingDone)
			Task.Delay(100).Wait();

		base.OnClose();
	}

	public void Add(RecordObject obj)
	{
		TopNode.Add(obj);
	}

	internal IEnumerable<RecordObject> GetRecords()
	{
		return TopNode.GetRecords();
	}

	private interface IAggregateNode
	{
		void Add(IDataObject obj);
		IEnumerable<RecordObject> GetRecords();
	}

	private class AggregateNodeWithoutGroupBy : IAggregateNode
	{
		private readonly AggregateProcessor2Info Info;
		private readonly AggregateFunctionBase[] Values;

		public AggregateNodeWithoutGroupBy(AggregateProcessor2Info info)
		{
			Info   = info;
			Values = Info.CreateData();
		}

		public void Add(IDataObject obj)
		{
			lock (Values)
			{
				Info.AddRecordValues(obj, Values);
			}
		}

		public IEnumerable<RecordObject> GetRecords()
		{
			// Always yields exactly one record, with an empty group-by array, even when nothing
			// was added.
			yield return Info.BuildRecord([], Values);
		}
	}

	private class AggregateNode : IAggregateNode
	{
		private readonly AggregateProcessor2Info Info;
		private ConcurrentDictionary<object, AggregateNode>? _children;

		private ConcurrentDictionary<object, AggregateNode> Children =>
			LazyInitializer.EnsureInitialized(ref _children, () => new ConcurrentDictionary<object, AggregateNode>(new AggValueComparer(Info.Comparer)));

		private ConcurrentDictionary<object, AggregateFunctionBase[]>? _Values;

		private ConcurrentDictionary<object, AggregateFunctionBase[]> Values =>
			LazyInitializer.EnsureInitialized(ref _Values, () => new ConcurrentDictionary<object, AggregateFunctionBase[]>(new AggValueComparer(Info.Comparer)));

		public AggregateNode(AggregateProcessor2Info info)
		{
			Info = info;
		}

		public void Add(IDataObject obj)
		{
			Add(obj, 0);
		}

		public IEnumerable<RecordObject> GetRecords()
		{
			var groupBys = new object[Info.GroupByIndexes.Length];
			return GetRecords(groupBys, 0);
		}

		private void Add(IDataObject obj, int level)
		{
			// Example with GroupByIndexes [2, 5]: a record whose field 2 is "A" and whose field 5
			// is null goes to root.Children["A"]. Its accumulators are stored there under the
			// NullValue key in Values.
			object gbv = obj.GetValue(Info.GroupByIndexes[level]) ?? NullValue;

			if (level + 1 < Info.GroupByIndexes.Length)
			{
				var child = GetOrAddChild(gbv);
				child.Add(obj, level + 1);
				return;
			}

			var values = GetOrAddValue(gbv);

			Info.AddRecordValues(obj, values);
		}

		private AggregateFunctionBase[] GetOrAddValue(object gbv)
		{
			if (Values.TryGetValue(gbv, out var values))
				return values;

			values = Info.CreateData();
			// If another thread added the same key first, that thread's array is used instead, so
			// every thread accumulates into one array per group.
			if (!Values.TryAdd(gbv, values))
				values = Values[gbv];

			return values;
		}

		private AggregateNode GetOrAddChild(object gbv)
		{
			if (Children.TryGetValue(gbv, out var child))
				return child;

			child = new AggregateNode(Info);
			if (!Children.TryAdd(gbv, child))
				child = Children[gbv];
			return child;
		}

		private IEnumerable<RecordObject> GetRecords(object[] groupBys, int level)
		{
			if (level + 1 >= Info.GroupByIndexes.Length)
			{
				foreach (var kvValue in Values)
				{
					// groupBys is a single array shared by the whole walk and overwritten at the
					// current level before each yield, so BuildRecord receives the same instance
					// every time.
					groupBys[level] = ReferenceEquals(kvValue.Key, NullValue) ? null : kvValue.Key;
					yield return Info.BuildRecord(groupBys, kvValue.Value);
				}
			}
			else if (_children != null)
			{
				foreach (var kvChild in Children)
				{
					groupBys[level] = ReferenceEquals(kvChild.Key, NullValue) ? null : kvChild.Key;
					foreach (var record in kvChild.Value.GetRecords(groupBys, level + 1))
					{
						yield return record;
					}
				}
			}
		}
	}

	#endregion
}
