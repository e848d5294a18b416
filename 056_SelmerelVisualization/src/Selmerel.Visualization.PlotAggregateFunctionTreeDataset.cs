/*
 * Aggregate functions that write into a dictionary supplied at construction. CreateFunction picks
 * the subclass for each AggregateType. Time shares the Frequency implementation. Any other value
 * throws NotImplementedException.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Visualization
{
    public class PlotAggregateFunctionBase
    {
    }

	public abstract class PlotAggregateFunctionTreeDataset : PlotAggregateFunctionBase
	{
		/// <summary>
		/// Keeps the caller's dictionary instance rather than a copy.
		/// </summary>
		protected Dictionary<string, ValuePairInfo> ValuePair;

		public PlotAggregateFunctionTreeDataset(Dictionary<string, ValuePairInfo> valuePair)
		{
			ValuePair = valuePair;
		}

		public abstract void Add(string key, object value);

		/// <summary>
		/// A new function object is created on every call, bound to the given dictionary.
		/// </summary>
		public static PlotAggregateFunctionTreeDataset CreateFunction(AggregateType function, Dictionary<string, ValuePairInfo> valuePair)
		{
			return function switch
			{
				AggregateType.Frequency => new PlotAggregateFunctionFrequency(valuePair),
				AggregateType.Sum => new PlotAggregateFunctionSum(valuePair),
				AggregateType.Mean => new PlotAggregateFunctionMean(valuePair),
				AggregateType.Minimum => new PlotAggregateFunctionMinimum(valuePair),
				AggregateType.Maximum => new PlotAggregateFunctionMaximum(valuePair),
				AggregateType.Time => new PlotAggregateFunctionFrequency(valuePair),
				_ => throw new NotImplementedException()
			};
		}
	}
}
