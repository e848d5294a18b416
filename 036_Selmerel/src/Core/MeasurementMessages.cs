/*
 * Defines plain data holders for named measurements. A MeasureTimedData pairs a name with a long
 * value and an optional timestamp. Two set types group such items under a name, one as a growable
 * list and one as an array. Both set constructors ignore a null data argument, so the list-based
 * set keeps its initial empty list while the array-based set leaves Data null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core
{
    public class MeasureTimedData
    {
        public MeasureTimedData() { }

        /// <summary>
        /// Chains to the two-argument constructor for Name and Value, then sets Date; the other
        /// constructors leave Date at default(DateTime), which is DateTime.MinValue.
        /// </summary>
        public MeasureTimedData(string name, long value, DateTime date)
            : this(name, value)
        {
            this.Date = date;
        }

        public MeasureTimedData(string name, long value)
        {
            this.Name = name;
            this.Value = value;
        }

        public string Name { get; set; }

        public long Value { get; set; }

        public DateTime Date { get; set; }
    }

    public class MeasureTimedDataSet
    {
        /// <summary>
        /// Initialized here so Data is non-null after construction, unless null is assigned to it
        /// later.
        /// </summary>
        public List<MeasureTimedData> Data { get; set; } = new List<MeasureTimedData>();

        public MeasureTimedDataSet() { }

        public MeasureTimedDataSet(string name, List<MeasureTimedData> data)
        {
            Name = name;

            if (data != null)
                Data = data;
        }

        public string Name { get; set; }
    }

    public class MeasureValueDataSet
    {
        /// <summary>
        /// String keys that can be used as Name values; the class itself never checks Name against
        /// them.
        /// </summary>
        public const string RequestsByTime = "RequestsByTime";
        public const string RequestsByStatus = "RequestsByStatus";
        public const string RequestsAggregates = "RequestsAggregates";
        public const string ResponseAggregates = "ResponseAggregates";

        public MeasureValueDataSet() { }

        public MeasureValueDataSet(string name, List<MeasureTimedData> data)
        {
            this.Name = name;

            // ToArray copies the list, so later changes to the caller's list do not appear in
            // Data.
            if (data != null)
                this.Data = data.ToArray();
        }

        public string Name { get; set; }

        public MeasureTimedData[] Data { get; set; }

        /// <summary>
        /// Builds a new list on every read, empty when Data is null, so changes to the returned
        /// list never reach Data.
        /// </summary>
        private List<MeasureTimedData> DataList
        {
            get
            {
                if (Data == null)
                    return new List<MeasureTimedData>();
                else
                    return Data.ToList();
            }
        }
    }
}
