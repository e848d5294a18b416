/*
 * Collects statistics for one field of a data transfer log. UpdateFieldStats is called once per
 * record under a lock. It counts totals, nulls, blanks and this field's error or warning messages,
 * then tracks min, max, string lengths, sums of values and squares, and, unless statistics are
 * off, a sorted value-to-count map. The read-only properties derive percentages, distinct and
 * duplicate counts, mean, variance, median and mode from those counters when read.
 * GetNameValueList picks which of them to show by the field's Type and statistics setting.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Newtonsoft.Json;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Log
{
    [Serializable]
    [DebuggerDisplay("{GetType().Name} {Name}")]
    public class FieldStats : MetaElement
    {
        [JsonProperty]
        [XmlAttribute]
        public string FieldName { get; set; }

        /// <summary>
        /// Governs Items: NoStatistics skips it, and the two unique-statistics settings differ only
        /// in whether string case is folded; it also decides which entries GetNameValueList shows.
        /// </summary>
        public FieldLevelStatisticsType FieldLevelStatisticsType;

        /// <summary>
        /// Cap on Items entries; AddToUniqueList checks it before adding, so the map can reach one
        /// entry more than this before ExceededMaxDistinctCount is set.
        /// </summary>
        [XmlIgnore]
        public int MaxDistinctValueCount { get; set; } = 100000;
        /// <summary>
        /// Once true, distinct and duplicate figures report zero, the median "0.0" and the mode
        /// null, instead of using the partial Items map.
        /// </summary>
        public bool ExceededMaxDistinctCount { get; set; }

        /// <summary>
        /// A mapping of field value -> how many times that value was present in the entire dataset
        /// Example: Column Fruit containing values { Apple, Orange, Apple }
        /// Items = { "Apple" => 2, "Orange" => 1 }
        /// </summary>
        [XmlIgnore]
        public SortedDictionary<object, int> Items { get; } = new SortedDictionary<object, int>();

        /// <summary>
        /// Parameterless construction treats the field as a string field.
        /// </summary>
        public FieldStats()
        {
            Type        = typeof(string);
            FieldTypeName = "String";
        }

        /// <summary>
        /// fieldDataType must not be null, since its FullName is read; it is also the exact runtime
        /// type a value needs to become a min/max object or an Items key.
        /// </summary>
        public FieldStats(int index, string name, DataType dataType, Type fieldDataType, FieldLevelStatisticsType fieldLevelStatistics)
        {
            FieldIndex                = index;
            FieldName                 = name;
            Type                      = fieldDataType;
            FieldLevelStatisticsType  = fieldLevelStatistics;
            FieldTypeName             = fieldDataType.FullName;
            DataType                  = dataType;
        }

        /// <summary>
        /// Position of this field's value within each record; records with too few values are
        /// skipped by UpdateFieldStats.
        /// </summary>
        [XmlIgnore]
        public int FieldIndex;

        [JsonProperty]
        [XmlAttribute]
        public int ErrorCount;

        /// <summary>
        /// Counts records whose action is Updated and whose FieldNeedsUpdate flag is set for this
        /// field.
        /// </summary>
        [XmlAttribute]
        public int ValueUpdatedInDbCount;

        [XmlAttribute]
        public string FieldTypeName { get; set; }

        /// <summary>
        /// A fraction of all processed items, not a percent: 3 errors over 200 items gives 0.015,
        /// shown as 1.500% by the "P3" format in GetNameValueList.
        /// </summary>
        [JsonProperty]
        public double ErrorPercentage
        {
            get
            {
                if (TotalItems == 0)
                {
                    return 0;
                }
                return (double)ErrorCount / TotalItems;
            }
        }

        [JsonProperty]
        [XmlAttribute]
        public int WarningCount;

        [JsonProperty]
        public double WarningPercentage
        {
            get
            {
                if (TotalItems == 0)
                {
                    return 0;
                }
                return (double)WarningCount / TotalItems;
            }
        }

        [JsonProperty]
        [XmlAttribute]
        public int NullValueCount;

        [JsonProperty]
        public double NullValuePercentage
        {
            get
            {
                if (TotalItems == 0)
                {
                    return 0;
                }
                return (double)NullValueCount / TotalItems;
            }
        }

        /// <summary>
        /// Number of times value 000 appears in the dataset.
        /// </summary>
        [JsonProperty]
        public int ZeroValueCount { get; set; }

        [JsonProperty]
        public double ZeroValuePercentage
        {
            get
            {
                if (TotalItems == 0)
                {
                    return 0;
                }
                return (double)ZeroValueCount / TotalItems;
            }
        }

        /// <summary>
        /// Makes UpdateFieldStats calls update counters and Items one at a time; the derived
        /// getters read without it.
        /// </summary>
        private readonly object _Locker = new object();

        /// <summary>
        /// Boxed current minimum used for comparisons; the setter keeps the object only when its
        /// runtime type is exactly Type, but always rewrites the MinValue text, which becomes null
        /// for a null value.
        /// </summary>
        [XmlIgnore]
        internal object MinValueObject
        {
            get
            {
                return _MinValueObject;
            }

            set
            {
                if (value != null && Type == value.GetType())
                {
                    _MinValueObject = value;
                }
                MinValue = value?.ToString();
            }
        }

        [JsonProperty]
        [XmlAttribute]
        public string MinValue;
        private object _MinValueObject = null;

        /// <summary>
        /// Same rule as MinValueObject, except that a null value sets MaxValue to an empty string
        /// rather than null.
        /// </summary>
        [XmlIgnore]
        internal object MaxValueObject
        {
            get
            {
                return _MaxValueObject;
            }

            set
            {
                if (value != null && Type == value.GetType())
                {
                    _MaxValueObject = value;
                }
                MaxValue = value?.ToString() ?? string.Empty;
            }
        }

        [JsonProperty]
        [XmlAttribute]
        public string MaxValue;
        private object _MaxValueObject = null;

        [JsonProperty]
        public int BlankCount;

        /// <summary>
        /// Zero doubles as 'not yet set': the next string's length overwrites it, which works
        /// because blank strings never reach UpdateMinMaxValuesAndLengths.
        /// </summary>
        [JsonProperty]
        public int MinLength;

        [JsonProperty]
        public int MaxLength;

        [JsonProperty]
        public double BlankPercentage
        {
            get
            {
                if (TotalItems == 0)
                {
                    return 0;
                }
                return (double)BlankCount / TotalItems;
            }
        }

        /// <summary>
        /// A value assigned through the setter, boxed in _DistinctCount, wins over the live
        /// Items.Count; e.g. Items { Apple =&gt; 2, Orange =&gt; 1 } gives 2.
        /// </summary>
        [JsonProperty]
        public int DistinctCount
        {
            get
            {
                if (ExceededMaxDistinctCount)
                {
                    return 0;
                }
                return (int?)_DistinctCount ?? Items.Count;
            }
            set { _DistinctCount = value; }
        }
        private object _DistinctCount;

        [JsonProperty]
        public double DistinctPercentage
        {
            get
            {
                int distinctItemsCount = DistinctCount;

                return TotalItems == 0
                    ? 0
                    : (double)distinctItemsCount / TotalItems;
            }
        }

        /// <summary>
        /// Counts distinct values that occur more than once, not surplus occurrences: { Apple =&gt;
        /// 2, Orange =&gt; 1 } gives 1, and DuplicatePercentage then gives 1 / 3 ≈ 0.333. An
        /// assigned value overrides the computation.
        /// </summary>
        [JsonProperty]
        public int DuplicateCount
        {
            get => ExceededMaxDistinctCount
                ? 0
                : _DuplicateCount != null ? (int) _DuplicateCount : Items.Values.Count(value => value > 1);
            set => _DuplicateCount = value;
        }
        private object _DuplicateCount;

        [JsonProperty]
        public double DuplicatePercentage
        {
            get
            {
                if (ExceededMaxDistinctCount)
                {
                    return 0;
                }
                    
                int duplicateItemsCount = DuplicateCount;

                return TotalItems == 0
                    ? 0
                    : (double)duplicateItemsCount / TotalItems;
            }
        }

        /// <summary>
        /// Every record that got as far as reading the value, null and blank ones included; byte[]
        /// fields never increase it.
        /// </summary>
        public int TotalItems { get; set; }

        #region For statistics
        [JsonProperty]
        public double Sum { get; set; }

        /// <summary>
        /// Sum of squared numeric values, DateTime as ticks, fed by UpdateZeroValueCount and read
        /// only by Variance.
        /// </summary>
        public double SquaredSum { get; set; }

        private string _Median;

        /// <summary>
        /// For long, double and DateTime fields it is recomputed from Items on each read unless a
        /// value was assigned; other types return only an assigned value.
        /// </summary>
        [JsonProperty]
        public string Median
        {
            get
            {
                if (Type == typeof(long) || Type == typeof(double) || Type == typeof(DateTime))
                {
                    return _Median ?? CalculateMedian();
                }
                return _Median;
            }
            set { _Median = value; }
        }

        /// <summary>
        /// Walks the ascending keys of Items, adding each key's count to a running total until it
        /// passes half the non-null count. Odd case, Items { 1 =&gt; 2, 3 =&gt; 1, 7 =&gt; 2 } with
        /// n = 5 and n/2 = 2: key 1 brings the total to 2, and key 3 passes 2, so "3" is returned.
        /// Even case, keys 1, 2, 3, 4 once each with n/2 = 2: key 3 passes after key 2, so the two
        /// are averaged to "2.5".
        /// </summary>
        private string CalculateMedian()
        {
            if (Items.Count == 0 || NonNullValueTotalItemCount == 0 || ExceededMaxDistinctCount)
            {
                return "0.0";
            }

            int countUntilNowActuall = 0;
            if (NonNullValueTotalItemCount % 2 == 1)
            {
                int count = 0;
                // The TakeWhile bound counts keys, not items; each key holds at least one item, so
                // it cannot stop the walk before the running total passes the half.
                foreach (object value in Items.Keys.TakeWhile(_ => count <= NonNullValueTotalItemCount / 2))
                {
                    if (countUntilNowActuall + Items[value] > NonNullValueTotalItemCount / 2)
                    {
                        return value.ToString();
                    }
                    countUntilNowActuall += Items[value];
                    count++;
                }
            }
            else
            {
                int count = 0;
                object previousIndex = null;
                foreach (object value in Items.Keys
                                              .TakeWhile(_ => count <= NonNullValueTotalItemCount / 2))
                {
                    // A key that repeats, starts below the half and crosses it covers both middle
                    // positions, so it is returned on its own rather than averaged with the previous key.
                    if (Items[value] > 1 && countUntilNowActuall < NonNullValueTotalItemCount / 2)
                    {
                        if (countUntilNowActuall + Items[value] <= NonNullValueTotalItemCount / 2)
                        {
                            previousIndex = value;
                            countUntilNowActuall += Items[value];
                            count++;
                            continue;
                        }
                        return value.ToString();
                    }

                    if (countUntilNowActuall + Items[value] > NonNullValueTotalItemCount / 2)
                    {
                        object value2 = value;
                        if (previousIndex is DateTime dateTime1 && value2 is DateTime dateTime2)
                        {
                            long ticks = (dateTime1.Ticks + dateTime2.Ticks) / 2;
                            return new DateTime(ticks).ToString(CultureInfo.InvariantCulture);
                        }

                        // With no earlier key, the first key alone crosses the half and is the
                        // median.
                        if (previousIndex == null)
                        {
                            return value2?.ToString();
                        }

                        if (value2 == null)
                        {
                            return previousIndex?.ToString();
                        }
                        // Numeric neighbours are averaged as doubles, e.g. long keys 2 and 3 give
                        // "2.5".
                        double previousIndexDouble = Convert.ToDouble(previousIndex);
                        double value1Double        = Convert.ToDouble(value2);

                        return ((previousIndexDouble + value1Double) / 2).ToString(CultureInfo.InvariantCulture);
                    }

                    previousIndex = value;

                    countUntilNowActuall += Items[value];
                    count++;
                }
            }

            return "0.0";
        }

        /// <summary>
        /// Divides by the non-null count, so for DateTime fields the result is mean ticks, which
        /// GetNameValueList turns back into a DateTime.
        /// </summary>
        [JsonProperty]
        public double Mean
        {
            get
            {
                if (NonNullValueTotalItemCount == 0)
                {
                    return 0;
                }
                return Sum / NonNullValueTotalItemCount;
            }
        }

        public int NonNullValueTotalItemCount
        {
            get { return TotalItems - NullValueCount; }
        }

        private string _Mode;

        [JsonProperty]
        public string Mode
        {
            get
            {
                return _Mode ?? CalculateMode();
            }
            set { _Mode = value; }
        }

        /// <summary>
        /// Picks the key with the highest count; the strict &gt; keeps the first such key in
        /// ascending order, so { 2 =&gt; 3, 5 =&gt; 3 } gives "2". Returns null when Items is empty
        /// or the cap was exceeded.
        /// </summary>
        private string CalculateMode()
        {
            int mapCount = 0;
            object max = null;

            if (!ExceededMaxDistinctCount)
            {
                foreach (KeyValuePair<object, int> pair in Items)
                {
                    if (pair.Value > mapCount)
                    {
                        mapCount = pair.Value;
                        max = pair.Key;
                    }
                }
            }

            return max?.ToString();
        }

        /// <summary>
        /// Mean of squares minus squared mean: values 2 and 4 give SquaredSum 20 and n = 2, so 10 −
        /// 3² = 1 and StandardDeviation 1. Returns 0 when there are no items or Sum is zero.
        /// </summary>
        [JsonProperty]
        public double Variance
        {
            get
            {
                if (TotalItems == 0 || Sum == 0)
                {
                    return 0;
                }
                return (SquaredSum / NonNullValueTotalItemCount) - Math.Pow(Mean, 2);
            }
        }

        [JsonProperty]
        public double StandardDeviation
        {
            get
            {
                var variance = Variance;
                if (variance == 0)
                {
                    return variance;
                }
                return Math.Sqrt(Variance);
            }
        }
        #endregion

        public void CalculateDistribution()
        {
        }

        /// <summary>
        /// Adds one occurrence of the value to Items, under a key that must end up of the field's
        /// Type.
        /// </summary>
        private void AddToUniqueList(object value)
        {
            if (FieldLevelStatisticsType == FieldLevelStatisticsType.NoStatistics)
                return;

            // Checked before adding, so the flag is set on the call after the map grows past the
            // cap; from then on no value, new or existing, is counted.
            if (Items.Count > MaxDistinctValueCount)
            {
                ExceededMaxDistinctCount = true;
                return;
            }

            // Only the success of the conversion is used; the key below is built from the original
            // value.
            if (!ValueConverter.TryConvertIncomingData(value, Type, out var convertedValueToCorrespondingFieldType))
                return;

            object keyObject;

            // Case-insensitive statistics fold strings to upper case, so "apple" and "Apple" share
            // one key.
            if (FieldLevelStatisticsType == FieldLevelStatisticsType.UniqueStatisticsCaseInsensitive && value is string stringValue)
            {
                keyObject = stringValue.ToUpper();
            }
            else
            {
                // Other IConvertible values are converted to Type; anything else becomes its
                // ToString text.
                keyObject = value is IConvertible
                        ? Convert.ChangeType(value, Type)
                        : value.ToString();
            }

            int count = 0;

            // Keys of any other type are dropped, so every key in the sorted map has the same type
            // and can be compared with the others.
            if (keyObject.GetType() != Type)
                return;

            bool result = Items.TryGetValue(keyObject, out count);
            if (result)
            {
                Items[keyObject] = count + 1;
            }
            else
            {
                Items[keyObject] = 1;
            }
        }

        /// <summary>
        /// Handles one record. The DB-update count is taken before the byte[] exit, and TotalItems
        /// and messages before the null and blank exits, so nulls and blanks count in totals and
        /// percentages but never reach min/max, sums or Items.
        /// </summary>
        internal void UpdateFieldStats(IDataObject record)
        {
            lock (_Locker)
            {
                if (record is RecordObject recordObject)
                {
                    // A record with fewer than FieldIndex + 1 values is ignored entirely,
                    // TotalItems included.
                    if (FieldIndex >= recordObject.Values.Length)
                        return;

                    if (recordObject.DatabaseAction == DatabaseAction.Updated)
                    {
                        if (recordObject.FieldNeedsUpdate[FieldIndex])
                        {
                            ValueUpdatedInDbCount++;
                        }
                    }
                }

                // byte[] fields get no value statistics and are not counted in TotalItems.
                if (Type == typeof(byte[]))
                {
                    return;
                }

                var value = record.GetValue(FieldIndex);

                TotalItems++;

                if (record is RecordObject recordObject2)
                {
                    ProcessMessages(recordObject2.Messages);
                }

                if (value == null)
                {
                    NullValueCount++;
                    return;
                }

                // Only an empty string counts as blank; whitespace goes on as a normal value.
                if (Type == typeof(string))
                {
                    if (value is string stringValue && stringValue.Length == 0)
                    {
                        BlankCount++;
                        return;
                    }
                }

                UpdateMinMaxValuesAndLengths(value);
                UpdateZeroValueCount(value);

                if (FieldLevelStatisticsType != FieldLevelStatisticsType.NoStatistics)
                    AddToUniqueList(value);
            }
        }

        /// <summary>
        /// Tallies only messages attached to this field's index; message types other than Error and
        /// Warning are ignored.
        /// </summary>
        private void ProcessMessages(MessageItemList messages)
        {
            for (int i = 0; i < messages.Count; i++)
            {
                var message = messages[i];
                if (message.FieldIndex != FieldIndex)
                    continue;

                if (message.MessageType == LogMessageType.Error)
                    ErrorCount++;
                else if (message.MessageType == LogMessageType.Warning)
                    WarningCount++;
            }
        }

        /// <summary>
        /// Besides counting zeros, adds long, double and DateTime values to Sum and SquaredSum.
        /// DateTime uses ticks, so a zero there means DateTime.MinValue; values of other types add
        /// nothing.
        /// </summary>
        private void UpdateZeroValueCount(object value)
        {
            if (value is long || value is double)
            {
                Sum += Convert.ToDouble(value);
                SquaredSum += Math.Pow(Convert.ToDouble(value), 2);
                if (Convert.ToDouble(value) == 0)
                {
                    ZeroValueCount++;
                }
            }

            if (value is DateTime dateTime)
            {
                var ticks = Convert.ToDouble(dateTime.Ticks);
                Sum += ticks;
                SquaredSum += Math.Pow(ticks, 2);
                if (ticks == 0)
                {
                    ZeroValueCount++;
                }
            }
        }

        /// <summary>
        /// The first non-null value sets both extremes; a later value replaces one only when its
        /// runtime type is exactly Type, and the comparison goes through IComparable, so Type must
        /// implement it.
        /// </summary>
        private void UpdateMinMaxValuesAndLengths(object value)
        {
            if (MinValueObject == null)
            {
                MinValueObject = value;
            }
            else if (this.Type == value.GetType() && ((IComparable)value).CompareTo(MinValueObject) < 0)
            {
                MinValueObject = value;
            }

            if (MaxValueObject == null)
            {
                MaxValueObject = value;
            }
            else if (this.Type == value.GetType() && ((IComparable)MaxValueObject).CompareTo(value) < 0)
            {
                MaxValueObject = value;
            }

            if (Type == typeof(string))
            {
                if (value is string stringValue)
                {
                    if (MinLength == 0)
                    {
                        MinLength = stringValue.Length;
                    }
                    else
                    {
                        MinLength = Math.Min(MinLength, stringValue.Length);
                    }

                    if (MaxLength == 0)
                    {
                        MaxLength = stringValue.Length;
                    }
                    else
                    {
                        MaxLength = Math.Max(MaxLength, stringValue.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a array of name value pairs to show in designer.
        /// The list varies by data type and selected statistics.
        /// </summary>
        public LogNameValue[] GetNameValueList(bool fullList)
        {
            // The list is empty when statistics are off; fullList adds the zero/sum and
            // blank/length groups whatever the Type.
            var nameValList = new NameValueList();
            if (FieldLevelStatisticsType == FieldLevelStatisticsType.NoStatistics)
            {
                return nameValList.ToArray();
            }

            nameValList.Add(Strings.Field, FieldName);
            nameValList.Add(Strings.DataType, DataType);
            nameValList.Add(Strings.NullCount, NullValueCount);
            nameValList.Add(Strings.Null1, NullValuePercentage, "P3");
            nameValList.Add(Strings.ErrorCount, ErrorCount);
            nameValList.Add(Strings.Error1, ErrorPercentage, "P3");
            nameValList.Add(Strings.WarningCount, WarningCount.ToString());
            nameValList.Add(Strings.Warning1, WarningPercentage, "P3");

            if (ValueUpdatedInDbCount != 0)
            {
                nameValList.Add(Strings.ValueUpdatedInSynchronization, ValueUpdatedInDbCount);
            }

            if (Type == typeof(long) || Type == typeof(double) || Type == typeof(DateTime) || fullList)
            {
                nameValList.Add(Strings.ZeroCount, ZeroValueCount);
                nameValList.Add(Strings.Zero, ZeroValuePercentage, "P3");

                // DateTime fields show Mean as a DateTime built from the mean ticks, and omit Sum,
                // standard deviation and variance.
                if (Type == typeof(DateTime))
                {
                    nameValList.Add(Strings.Mean, new DateTime(Convert.ToInt64(Mean)));
                    if (FieldLevelStatisticsType == FieldLevelStatisticsType.UniqueStatisticsCaseSensitive ||
                        FieldLevelStatisticsType == FieldLevelStatisticsType.UniqueStatisticsCaseInsensitive)
                    {
                        nameValList.Add(Strings.Median, Median);
                        nameValList.Add(Strings.Mode, Mode);
                    }
                }
                else
                {
                    nameValList.Add(Strings.Sum, Sum);
                    nameValList.Add(Strings.Mean, Mean);
                    if (FieldLevelStatisticsType == FieldLevelStatisticsType.UniqueStatisticsCaseSensitive ||
                        FieldLevelStatisticsType == FieldLevelStatisticsType.UniqueStatisticsCaseInsensitive)
                    {
                        nameValList.Add(Strings.Median, Median);
                        nameValList.Add(Strings.Mode, Mode);

                        nameValList.Add(Strings.StandardDeviation, StandardDeviation);
                        nameValList.Add(Strings.Variance, Variance);
                    }
                }
            }

            if (FieldLevelStatisticsType == FieldLevelStatisticsType.UniqueStatisticsCaseSensitive ||
                FieldLevelStatisticsType == FieldLevelStatisticsType.UniqueStatisticsCaseInsensitive)
            {
                nameValList.Add(Strings.DistinctCount, DistinctCount);
                nameValList.Add(Strings.Distinct, DistinctPercentage, "P3");

                nameValList.Add(Strings.DuplicatesCount, DuplicateCount);
                nameValList.Add(Strings.Duplicates, DuplicatePercentage, "P3");
            }
            nameValList.Add(Strings.MinimumValue, MinValue);
            nameValList.Add(Strings.MaximumValue, MaxValue);

            if (Type == typeof(string) || fullList)
            {
                nameValList.Add(Strings.BlankCount, BlankCount);
                nameValList.Add(Strings.Blank, BlankPercentage, "P3");

                nameValList.Add(Strings.MinimumStringLength, MinLength);
                nameValList.Add(Strings.MaximumStringLength, MaxLength);
            }
            return nameValList.ToArray();
        }
    }
}
