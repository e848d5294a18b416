/*
 * Collects per-column value statistics. Add counts every value, counts nulls separately, and
 * tallies non-null values in a dictionary from converted value to number of occurrences. Distinct,
 * duplicate, median and mode figures are derived on demand from that tally, unless a value has
 * been assigned directly. Reset clears the tally, the counters and any stored figures.
 */
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    using System;
    using System.Collections.Generic;
    using Selmerel.Core;
    using Newtonsoft.Json;

    class UniqueList
    {
        /// <summary>
        /// A null in these fields means the figure is computed from Items when read; the other
        /// three are held as object, so _DuplicateCount is boxed.
        /// </summary>
        private int? _DistinctCount = null;
        private object _DuplicateCount = null;
        private object _Median = null;
        private object _Mode = null;

        [XmlIgnore]
        public Dictionary<object, int> Items { get; } = new();

        public UniqueList(DataType dataType, bool isCaseSensitive)
        {
            DataType = dataType;
            Type = dataType.GetSystemType();
            IsCaseSensitive = isCaseSensitive;
        }

        public void Reset()
        {
            Items.Clear();
            TotalItems = 0;
            NullValueCount = 0;
            _DistinctCount = null;
            _DuplicateCount = null;
            _Median = null;
            _Mode = null;
        }

        public bool IsCaseSensitive { get; set; }

        [JsonIgnore]
        public Type Type { get; set; }
        public DataType DataType { get; set; }

        public int TotalItems { get; private set; }

        public int NonNullValueTotalItemCount => TotalItems - NullValueCount;

        public int NullValueCount { get; private set; }

        public int DistinctCount
        {
            get => _DistinctCount ?? Items.Count;
            set { _DistinctCount = value; }
        }

        /// <summary>
        /// Ratio of distinct values to all items including nulls; e.g. 3 distinct values over 6
        /// items gives 0.5, and no items gives 0.
        /// </summary>
        public double DistinctPercentage
        {
            get
            {
                double denominator = DistinctCount;
                return TotalItems == 0 ? 0 : denominator / TotalItems;
            }
        }

        /// <summary>
        /// Counts distinct values seen more than once, not surplus occurrences: 5, 5, 5, 7, 7, 9
        /// gives 2. The result is stored after the first read, so later Add calls do not change it.
        /// </summary>
        public int DuplicateCount
        {
            get
            {
                if (_DuplicateCount != null)
                    return (int)_DuplicateCount;

                int count = 0;
                foreach (int number in Items.Values)
                {
                    if (number > 1)
                        count++;
                }
                _DuplicateCount = count;
                return count;
            }
            set { _DuplicateCount = value; }
        }

        public double DuplicatePercentage
        {
            get
            {
                double denominator = DuplicateCount;
                return TotalItems == 0 ? 0 : denominator / TotalItems;
            }
        }

        public object Median
        {
            // Only integer and decimal columns compute a median; for other types it is whatever
            // was assigned. The computed median is not stored, so each read recalculates it.
            get =>  DataType is DataType.Integer or DataType.Decimal ? _Median ?? CalculateMedian() : _Median;
            set { _Median = value; }
        }

        public object Mode
        {
            // CalculateMode stores its result in _Mode; on a tie, the value met first while
            // enumerating Items wins.
            get => _Mode ?? CalculateMode();
            set { _Mode = value; }
        }

        public void Add(object value)
        {
            // TotalItems includes nulls; nulls are counted but never enter Items.
            TotalItems++;
            if (value == null)
            {
                NullValueCount++;
                return;
            }
    
            AddToUniqueList(value);
        }

        private void AddToUniqueList(object value)
        {
            // Values are converted to the column's system type so equal values of different
            // runtime types share one key; depending on IsCaseSensitive, strings are upper-cased
            // instead.
            object val = IsCaseSensitive
                ? value is string strValue ? strValue.ToUpper() : Convert.ChangeType(value, Type)
                : Convert.ChangeType(value, Type);

            if (Items.TryGetValue(val, out int count))
            {
                Items[val] = count + 1;
                return;
            }

            Items[val] = 1;
        }

        /// <summary>
        /// Sorts the tally by value and walks running counts against n/2, where n is the non-null
        /// total. For odd n, the value whose run covers zero-based position n/2 is returned: for 1,
        /// 2, 2, 3, 9, n/2 is 2, the count before 2 is 1, and 1 + 2 &gt; 2 returns 2. For even n, a
        /// repeated value crossing n/2 is returned as is. A single value crossing it is averaged
        /// with the previous key: for 1, 3, 5, 7, the count reaches 2 before 5, so the result is (3
        /// + 5) / 2 = 4.
        /// </summary>
        private object CalculateMedian()
        {
            var sortedList = new SortedList<object, int>(Items);

            if (sortedList.Count == 0 || NonNullValueTotalItemCount == 0)
                return null;

            if (NonNullValueTotalItemCount % 2 == 1)
            {
                int i = 0;
                int half = 0;
                for (; i <= NonNullValueTotalItemCount / 2; i++)
                {
                    if (half + sortedList.Values[i] > NonNullValueTotalItemCount / 2)
                       return sortedList.Keys[i];
            
                    half += sortedList.Values[i];
                }
            }
            else
            {
                int i = 0;
                int half = 0;
                for (; i <= NonNullValueTotalItemCount / 2; i++)
                {
                    if (sortedList.Values[i] > 1)
                    {
                        if (half + sortedList.Values[i] > NonNullValueTotalItemCount / 2)
                            return sortedList.Keys[i];
                    }
                    else
                    {
                        if (half + sortedList.Values[i] > NonNullValueTotalItemCount / 2)
                        {
                            object num1 = sortedList.Keys[i - 1];
                            object num2 = sortedList.Keys[i];
                
                            // DateTimes are averaged by ticks; all other values are averaged as
                            // doubles.
                            if (num1 is DateTime d1 && num2 is DateTime d2)
                            {
                                long midpointTicks = (d1.Ticks + d2.Ticks) / 2;
                                DateTime dateTimeMidpoint = new DateTime(midpointTicks);
                                return dateTimeMidpoint;
                            }	
                
                            double n1 = Convert.ToDouble(num1);
                            double n2 = Convert.ToDouble(num2);
                            return (n1 + n2) / 2.0;
                        }
                    }
                    half += sortedList.Values[i];
                }
            }
            return null;
        }

        private object CalculateMode()
        {
            int mostCount = 0;
            object val = null;
            foreach (KeyValuePair<object, int> item in Items)
            {
                if (item.Value > mostCount)
                {
                    mostCount = item.Value;
                    val = item.Key;
                }
            }
            _Mode = val;

            return val;
        }
    }
}
