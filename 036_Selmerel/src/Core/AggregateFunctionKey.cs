/*
 * Describes one aggregate over a named field: the field, the aggregate function (Sum unless given)
 * and a data type (Any unless given), plus an object path that is not part of the XML form.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    [DebuggerDisplay("{GetType().Name} {FieldName},{AggregateType}")]
    public class AggregateFunctionKey
    {
        /// <summary>
        /// Skipped by XML serialization, so a deserialized key always starts with no path.
        /// </summary>
        [XmlIgnore]
        public ObjectPath Path;

        public AggregateFunctionKey()
        {
        }

        public AggregateFunctionKey(AggregateFunctionKey key)
        {
            FieldName = key.FieldName;
            AggregateFunction = key.AggregateFunction;
        }

        public AggregateFunctionKey(string fieldName, AggregateTypes function = AggregateTypes.Sum, DataType dataType = DataType.Any)
        {
            FieldName = fieldName;
            AggregateFunction = function;
            DataType = dataType;
        }

        public string FieldName { get; set; }

        public AggregateTypes AggregateFunction { get; set; }

        public DataType DataType { get; set; }
    }
}
