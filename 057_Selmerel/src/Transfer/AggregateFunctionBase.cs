/*
 * Defines the common contract for one running aggregate. Callers feed values through Add, read the
 * result from Value, clear state with Reset, and move results through Write and Read.
 * CreateFunction is the factory that turns a function kind and a column data type into a concrete
 * accumulator. An unknown kind raises a TransferException with a localized message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal abstract class AggregateFunctionBase
    {
        protected Type Type { get; }

        protected AggregateFunctionBase(DataType dataType)
        {
            // The column's data type is resolved once to a system type, which subclasses use to
            // convert or interpret the values they receive.
            this.Type = dataType.GetSystemType();
        }

        public abstract List<object> RawValues { get; }
        public abstract object Value { get; }
        public abstract void Reset();
        public abstract AggregateMapFunctionType FunctionType { get; }
        public abstract void Add(object value);
        public void Write(BinaryWriter writer) => DoWrite(writer);
        public void Read(BinaryReader reader) => DoRead(reader);

        /// <summary>
        /// By default only the final Value is written. Subclasses whose result can't be rebuilt
        /// from that value, such as average, write their running state instead.
        /// </summary>
        protected virtual void DoWrite(BinaryWriter writer)
        {
            ArraySerializer.WriteValue(writer, Value);
        }

        /// <summary>
        /// Reading must be opted into: a subclass that doesn't override DoRead can be written but
        /// not restored.
        /// </summary>
        protected virtual void DoRead(BinaryReader reader)
        {
            throw new NotSupportedException();
        }

        public static AggregateFunctionBase CreateFunction(AggregateMapFunctionType function, DataType dataType)
        {
            switch (function)
            {
                case AggregateMapFunctionType.Sum: return new AggregateFunctionSum(dataType);
                // Count is created with countNulls set, so every added value counts, including
                // nulls.
                case AggregateMapFunctionType.Count: return new AggregateFunctionCount(countNulls: true);
                case AggregateMapFunctionType.Average: return new AggregateFunctionAverage(dataType);
                case AggregateMapFunctionType.Min: return new AggregateFunctionMin(dataType);
                case AggregateMapFunctionType.Max: return new AggregateFunctionMax(dataType);                
                case AggregateMapFunctionType.First: return new AggregateFunctionFirst(dataType);
                case AggregateMapFunctionType.Last: return new AggregateFunctionLast(dataType);
                case AggregateMapFunctionType.StandardDeviation: return new AggregateFunctionStandardDeviation(dataType);
                case AggregateMapFunctionType.Variance: return new AggregateFunctionVariance(dataType);
                // None maps to pass-through, which keeps the last value seen; group-by fields use this.
                case AggregateMapFunctionType.None: return new AggregateFunctionNone(dataType);
                // Concatenate takes no data type from the caller and always works on strings.
                case AggregateMapFunctionType.Concatenate: return new AggregateFunctionConcatenate();

                default:
                    throw new TransferException(string.Format(Localizable.Messages.InvalidAggregateFunctionP0.Text, function));
            }
        }
    }
}
