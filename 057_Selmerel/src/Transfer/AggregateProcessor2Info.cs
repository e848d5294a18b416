/*
 * Groups records by a layout's plain fields and aggregates the rest. The constructor splits the
 * layout's fields into group-by fields (no aggregate function) and data fields, keeping their
 * indexes in layout order. CreateData makes a fresh function array for one group, AddRecordValues
 * feeds each record's data values into it, and BuildRecord writes the group key and the results
 * into a new record.
 */
using Selmerel.Core;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Selmerel.Transfer
{
    internal class AggregateProcessor2Info
    {
        /// <summary>
        /// Group keys hold this in place of null; BuildRecord compares by reference, so it becomes
        /// null only when the key holds this same string instance.
        /// </summary>
        private const string NullGroupValue = "___null___";

        public readonly BaseLayout Layout;
        public readonly StringComparer Comparer;
        public IFlowRuntimeContext Context;
        internal readonly int[] DataFieldIndexes;
        private readonly IAggregateField[] DataFields;
        public readonly int[] GroupByIndexes;

        public AggregateProcessor2Info(BaseLayout layout, IFlowRuntimeContext context, bool isCaseSensitive = false)
        {
            Layout = layout;
            var layoutFields = layout.Fields.Cast<IAggregateField>().ToArray();
            // Each field goes into exactly one group. A field with no aggregate function is a
            // group-by field, and any other is a data field. Both data arrays use the same filter
            // over the same order, so position i in each refers to the same field.
            var groupBys = layoutFields.Where(item => item.AggregateFunction == AggregateMapFunctionType.None)
                .Select(item => item.Index).ToArray();
            var dataIndexes = layoutFields.Where(item => item.AggregateFunction != AggregateMapFunctionType.None)
                .Select(item => item.Index).ToArray();
            var dataFields = layoutFields.Where(item => item.AggregateFunction != AggregateMapFunctionType.None)
                .ToArray();

            GroupByIndexes = groupBys;
            DataFields = dataFields;
            DataFieldIndexes = dataIndexes;
            // Culture-aware comparison that ignores case unless isCaseSensitive is set.
            this.Comparer = isCaseSensitive ? StringComparer.CurrentCulture : StringComparer.CurrentCultureIgnoreCase;
            this.Context = context;
        }

        public AggregateFunctionBase[] CreateData()
        {
            var data = new AggregateFunctionBase[DataFields.Length];
            for (var i = 0; i < DataFields.Length; i++)
            {
                var item = DataFields[i];
                data[i] = AggregateFunctionBase.CreateFunction(item.AggregateFunction, item.DataType);
            }

            return data;
        }

        public AggregateFunctionBase CreateFunction(IAggregateField field)
        {
            if (field.AggregateFunction == AggregateMapFunctionType.Avg)
            {
                return AggregateFunctionBase.CreateFunction(AggregateMapFunctionType.Sum, field.DataType);
            }

            return AggregateFunctionBase.CreateFunction(field.AggregateFunction, field.DataType);
        }

        public void AddRecordValues(IDataObject obj, AggregateFunctionBase[] values)
        {
            // Locking the group's own array lets threads adding to one group take turns. The array
            // must come from CreateData, so that values[i] belongs to DataFieldIndexes[i].
            lock (values)
            {
                for (var i = 0; i < DataFieldIndexes.Length; i++)
                {
                    values[i].Add(obj.GetValue(DataFieldIndexes[i]));
                }
            }
        }

        public RecordObject BuildRecord(object[] groupBy, AggregateFunctionBase[] values)
        {
            var obj = new RecordObject(Layout);

            for (var i = 0; i < GroupByIndexes.Length; i++)
            {
                var value = groupBy[i] == (object)NullGroupValue ? null : groupBy[i];
                obj.SetValue(GroupByIndexes[i], value);
            }

            for (var i = 0; i < DataFieldIndexes.Length; i++)
            {
                obj.SetValue(DataFieldIndexes[i], values[i].Value);
            }

            return obj;
        }
    }
}
