/*
 * Plain holders for named integer readings, some stamped with a DateTime and some not, each kind
 * gathered into a named set that holds a List of them.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.BaseControls.IDE
{
    public class MeasureTimedData
    {
        public string Name { get; set; }
        public int Value { get; set; }
        public DateTime Date { get; set; }

        /// <summary>
        /// Leaves Name null, Value 0 and Date at DateTime.MinValue until the setters are used.
        /// </summary>
        public MeasureTimedData()
        {
        }

        public MeasureTimedData(string name, int value, DateTime date)
        {
            Name = name;
            Value = value;
            Date = date;
        }
    }

    public class MeasureTimedDataSet
    {
        public string Name { get; set; }
        /// <summary>
        /// Null after the parameterless constructor, so a list must be assigned before items are
        /// added.
        /// </summary>
        public List<MeasureTimedData> Data { get; set; }

        public MeasureTimedDataSet()
        {
        }

        public MeasureTimedDataSet(string name, List<MeasureTimedData> data)
        {
            Name = name;
            // Keeps the caller's list itself, so later changes to that list show up in this set.
            Data = data;
        }
    }

    public class MeasureValue
    {
        public string Name { get; set; }
        public int Value { get; set; }

        public MeasureValue(string name, int value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Name stays null and Value 0 until set.
        /// </summary>
        public MeasureValue()
        {
        }
    }

    public class MeasureValueDataSet
    {
        public string Name { get; set; }
        public List<MeasureValue> Data { get; set; }

        /// <summary>
        /// Data stays null here too.
        /// </summary>
        public MeasureValueDataSet()
        {
        }

        public MeasureValueDataSet(string name, List<MeasureValue> data)
        {
            Name = name;
            Data = data;
        }
    }
}
