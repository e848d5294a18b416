/*
 * Aggregators that merge an incoming value into the entry stored under a key in the ValuePair
 * dictionary, one per aggregate: frequency adds integers, sum adds doubles, mean accumulates a
 * count and sum pair, and minimum and maximum keep the extreme. Each Add reads ValuePair[key]
 * directly, so the key must already be present with a usable starting value. The numeric
 * aggregators go through ToString and Parse, so both stored and incoming values must print as
 * numbers in the current culture. ValuePairInfo wraps one stored value, ValuePairInfoMean carries
 * a running count and sum, and ValuePairListInfo builds a list of wrappers from an array.
 */
using System.Collections.Generic;

namespace Selmerel.Visualization
{
    public class PlotAggregateFunctionFrequency : PlotAggregateFunctionTreeDataset
    {
        public PlotAggregateFunctionFrequency(Dictionary<string, ValuePairInfo> vp) : base(vp)
        {
        }

        public override void Add(string key, object value)
        {
            // Frequency counts must be whole numbers: a stored 3 and an incoming 2 give 5, while a
            // value such as 2.5 makes int.Parse throw.
            var oldValue = int.Parse(ValuePair[key].Data.ToString());
            oldValue += int.Parse(value.ToString());

            ValuePair[key].Data = oldValue;
        }

    }
    public class PlotAggregateFunctionSum : PlotAggregateFunctionTreeDataset
    {
        public PlotAggregateFunctionSum(Dictionary<string, ValuePairInfo> vp) : base(vp)
        {
        }

        public override void Add(string key, object value)
        {
            // A stored 1.5 plus an incoming 2 gives 3.5, and the entry then holds a boxed double
            // whatever type it held before.
            var oldValue = double.Parse(ValuePair[key].Data.ToString());
            oldValue += double.Parse(value.ToString());

            ValuePair[key].Data = oldValue;
        }
    }

    public class PlotAggregateFunctionMean : PlotAggregateFunctionTreeDataset
    {
        public PlotAggregateFunctionMean(Dictionary<string, ValuePairInfo> vp) : base(vp)
        {
        }

        public override void Add(string key, object value)
        {
            // Both the stored Data and the incoming value must be ValuePairInfoMean or the cast
            // throws; only count and sum are kept, so (2, 10) plus (1, 5) gives (3, 15) and the
            // mean is left to whoever reads it.
            var oldValueCount = ((ValuePairInfoMean) ValuePair[key].Data).Count;
            oldValueCount += ((ValuePairInfoMean) value).Count;

            var oldValueSum = ((ValuePairInfoMean) ValuePair[key].Data).Sum;
            oldValueSum += ((ValuePairInfoMean) value).Sum;

            // A new instance replaces the stored one instead of being changed in place, so any
            // other reference to the old object keeps the old totals.
            ValuePair[key].Data = new ValuePairInfoMean(oldValueCount, oldValueSum);
        }
    }

    public class PlotAggregateFunctionMinimum : PlotAggregateFunctionTreeDataset
    {
        public PlotAggregateFunctionMinimum(Dictionary<string, ValuePairInfo> vp) : base(vp)
        {
        }

        public override void Add(string key, object value)
        {
            var newNumber = double.Parse(value.ToString());
            var oldValue = double.Parse(ValuePair[key].Data.ToString());

            // Only a strictly smaller number replaces the entry, so on a tie the earlier value
            // stays; the incoming object is stored as given, not the parsed double.
            if (newNumber < oldValue)
            {
                ValuePair[key].Data = value;
            }
        }
    }

    public class PlotAggregateFunctionMaximum : PlotAggregateFunctionTreeDataset
    {
        public PlotAggregateFunctionMaximum(Dictionary<string, ValuePairInfo> vp) : base(vp)
        {
        }

        public override void Add(string key, object value)
        {
            var newNumber = double.Parse(value.ToString());
            var oldValue = double.Parse(ValuePair[key].Data.ToString());

            // Only a strictly larger number replaces the entry, so ties keep the earlier value,
            // and the incoming object is stored unparsed.
            if (newNumber > oldValue)
            {
                ValuePair[key].Data = value;
            }
        }
    }

    public class ValuePairInfo
    {
        public ValuePairInfo()
        {
        }

        public ValuePairInfo(object data)
        {
            Data = data;
        }

        public object Data { get; set; }
    }

    public class ValuePairInfoMean
    {
        public ValuePairInfoMean(int count, double sum)
        {
            Count = count;
            Sum = sum;
        }

        public double Sum { get; set; }

        public int Count { get; set; }
    }

    public class ValuePairListInfo
    {
        public List<ValuePairInfo> ValuePairs { get; set; } = new List<ValuePairInfo>();

        /// <summary>
        /// Each array element is wrapped in its own ValuePairInfo in order; an empty array leaves
        /// the list empty.
        /// </summary>
        public ValuePairListInfo(double[] sum)
        {
            AddValuePairs(sum);
        }

        public ValuePairListInfo()
        {
        }

        private void AddValuePairs(double[] sum)
        {
            for (int i = 0; i < sum.Length; i++)
            {
                ValuePairs.Add(new ValuePairInfo(sum[i]));
            }
        }
    }
}
