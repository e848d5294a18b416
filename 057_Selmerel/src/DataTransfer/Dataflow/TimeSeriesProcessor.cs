/*
 * Checks the date column of each incoming record, infers the spacing between consecutive dates,
 * and can roll records up into coarser periods with one of several reductions. TimeSeriesProcessor
 * validates and normalizes the time field, fixes the dataset frequency from the first two records,
 * and rejects later gaps that disagree. It then hands records to an AggregateTimeSeries seeded
 * with the first record of each group. That aggregator delegates numeric work to an
 * AggregateOperation, which accumulates into the seed-based record and finalizes it on Release.
 * CanReleaseRecord tells the caller when a finished group replaces the input record.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Dataflow
{
    internal class TimeSeriesProcessor : StatsHelperProcessor
    {
        #region Properties

        /// <summary>
        /// Dataset frequency inferred from date gaps. It stays None until the second record
        /// arrives.
        /// </summary>
        public TimeFrequency TimeFrequency { get; set; }

        /// <summary>
        /// Date of the last processed record, used as the base for the next gap in
        /// IdentifyTimeFrequency.
        /// </summary>
        public DateTime PreviousDate { get; set; }

        /// <summary>
        /// Date of the first record, set once when the processor initializes.
        /// </summary>
        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        /// <summary>
        /// Created on the first record of each group. It is kept after release so that
        /// GetAggregateObject can still read the last group.
        /// </summary>
        private AggregateTimeSeries TimeSeriesAggregator;

        /// <summary>
        /// True from a group's seed record until that group's aggregate is released.
        /// </summary>
        public bool AggregateStarted;
        /// <summary>
        /// Set once the first date has been seen; that first record only seeds FromDate and
        /// PreviousDate.
        /// </summary>
        public bool Initialized;

        #endregion

        public TimeSeriesProcessor(DataflowItemDataMultiGroupTransformation statsModel) : base(statsModel)
        {
        }

        /// <summary>
        /// Steps run in a fixed order: null check, date normalization, frequency detection against
        /// PreviousDate, aggregation, and only then the PreviousDate update. Normalization writes
        /// back into the record, so later steps see a DateTime. Moving the PreviousDate update
        /// earlier would make the gap zero and fail frequency detection. Records without a time
        /// variable pass through unchanged.
        /// </summary>
        public override RecordObject Process(RecordObject processed)
        {
            if (StatsModel is INeedsTimeSeriesVariable tsm && tsm.HasTimeVariable)
            {
                // ToArray gives a working array. ValidateDate converts its time slot in place, so
                // later steps read the normalized value.
                var obj = processed.GetValues().ToArray();

                CheckForNullDates(obj, tsm.Tindex);

                ValidateDate(processed, obj, tsm.Tindex);
                IdentifyTimeFrequency(obj, tsm.Tindex);

                CanReleaseRecord = AggregateByTime(tsm, processed);
                if (CanReleaseRecord)
                {
                    // A finished group replaces the incoming record. Clearing AggregateStarted
                    // makes the next record seed a new aggregator.
                    if (AggregateStarted)
                    {
                        processed = TimeSeriesAggregator.GetRecordObject();
                        AggregateStarted = false;
                    }
                }

                // This reports the output's frequency: the detected one when there is no
                // aggregation, otherwise the requested aggregate frequency.
                if (tsm.AggregateFrequencyType == TimeFrequency.None)
                {
                    tsm.TimeFrequencyType = TimeFrequency;
                }
                else
                {
                    tsm.TimeFrequencyType = tsm.AggregateFrequencyType;
                }

                DateTime datepar = DateTime.Parse(obj[tsm.Tindex].ToString());
                ToDate = datepar;
                PreviousDate = datepar;
            }

            return processed;
        }

        /// <summary>
        /// Rejects a time value that is null, blank, or the literal text NA or NaN. In each case it
        /// throws a CPException naming the model and the field, and that message is built up front
        /// from the field's layout name.
        /// </summary>
        private void CheckForNullDates(object[] obj, int timeSeriesIndex)
            {
                string GetErrorMessageWithField(int index)
                {
                    string fieldName = StatsModel.Layout.Fields[index].Name;
                    return string.Format(Localizable.Messages.InvalidOrNullValues.Text, StatsModel.Name, fieldName) ?? "";
                }

                string errorMessage = GetErrorMessageWithField(timeSeriesIndex);
                if (obj[timeSeriesIndex] != null)
                {
                    if (string.IsNullOrWhiteSpace(obj[timeSeriesIndex].ToString()))
                        throw new CPException(errorMessage);

                    if (obj[timeSeriesIndex].ToString().Equals("NA") || obj[timeSeriesIndex].ToString().Equals("NaN"))
                        throw new CPException(errorMessage);
                }
                else
                    throw new CPException(errorMessage);                
            }

        /// <summary>
        /// Normalizes the time slot. A plain integer is read as a year, so 2021 becomes 1 January
        /// 2021. A field typed DateTimeWithOffset becomes a DateTimeOffset, and anything else is
        /// parsed as a DateTime. The converted array is then written back into the record.
        /// </summary>
        private void ValidateDate(RecordObject record, object[] obj, int index)
        {
            bool HasOffset(int field) => StatsModel.Layout.Fields[field].DataType == DataType.DateTimeWithOffset;

            if (obj[index] != null)
            {
                try
                {
                    if (int.TryParse(obj[index].ToString(), out var year))
                    {
                        obj[index] = new DateTime(year, 1, 1);
                    }
                    else if (HasOffset(index))
                    {
                        obj[index] = DateTimeOffset.Parse(obj[index].ToString());
                    }
                    else
                    {
                        obj[index] = DateTime.Parse(obj[index].ToString());
                    }

                    record.SetValues(obj);
                }

                catch (Exception ex)
                {
                    // Any parse or SetValues failure is reported with the field's invalid-value
                    // message, carrying the caught exception's InnerException.
                    string fieldName = StatsModel.Layout.Fields[index].Name;
                    throw new CPException(
                        string.Format(Localizable.Messages.InvalidOrNullValues.Text, StatsModel.Name, fieldName), ex.InnerException);
                }
            }
        }

        /// <summary>
        /// Fetches the group still being built, for use at end of input. If the last record did not
        /// close a group, InterruptOperation finalizes the partial accumulation first, so for Mean
        /// the sums are divided by the records seen so far. If it did close, the released aggregate
        /// is returned as is. Returns null when no aggregator was ever created.
        /// </summary>
        public RecordObject GetAggregateObject()
        {
            if (TimeSeriesAggregator == null)
            {
                return null;
            }

            RecordObject aggregateObject;
            
            if (!CanReleaseRecord)
            {
                if (StatsModel is INeedsTimeSeriesVariable tsm)
                {
                    TimeSeriesAggregator.InterruptOperation(tsm.Tindex);
                }

                aggregateObject = TimeSeriesAggregator.GetRecordObject();
            }
            else
            {
                aggregateObject = TimeSeriesAggregator.GetRecordObject();
            }

            return aggregateObject;
        }

        /// <summary>
        /// Returns whether the current record may be released. Without an aggregate frequency,
        /// every record passes straight through. The aggregate frequency must rank above the
        /// detected one in the enum's order, or a CPException is thrown. A group's first record
        /// only seeds a new aggregator and is held back. Later records must hold numeric text in
        /// every non-time field before they are folded in.
        /// </summary>
        private bool AggregateByTime(INeedsTimeSeriesVariable tsm, RecordObject processed)
        {
            if(tsm.AggregateFrequencyType == TimeFrequency.None)
                return true;

            if (tsm.AggregateFrequencyType <= TimeFrequency)
            {
                throw new CPException(string.Format(StatsModel.Name + ": " + Localizable.Messages.TimeSeriesSmoothingInvalidAggregateType.Text, 
                    TimeFrequency, tsm.AggregateFrequencyType));
            }

            if (!AggregateStarted)
            {
                TimeSeriesAggregator = GetAggregateClass(tsm.AggregateFrequencyType, tsm.AggregateType, processed);
                AggregateStarted = true;
                return false;
            }

            var obj = processed.GetValues().ToArray();
            
            for (int i = 0; i < obj.Length; i++)
            {
                if (tsm.Tindex != i)
                {
                    ValidateDataType(obj, i);
                }
            }

            // The frequency is passed on every call because detection finishes only with the
            // second record.
            TimeSeriesAggregator.SetFrequency(TimeFrequency);
            return TimeSeriesAggregator.Execute(tsm, processed);
        }

        /// <summary>
        /// The first call only records FromDate. The second call fixes TimeFrequency from the gap
        /// to PreviousDate. Every later gap must map to the same frequency, or a CPException is
        /// thrown.
        /// </summary>
        private void IdentifyTimeFrequency(object[] obj, int index)
        {
            if (!Initialized)
            {
                FromDate = DateTime.Parse(obj[index].ToString());
                PreviousDate = FromDate;
                Initialized = true;
                return;
            }

            TimeSpan difference = DateTime.Parse(obj[index].ToString()) - PreviousDate;

            if(TimeFrequency == TimeFrequency.None)
            {
                TimeFrequency = GetFrequency(difference);
                return;
            }

            if (GetFrequency(difference) != TimeFrequency)
            {
                throw new CPException(StatsModel.Name + ": " + Localizable.Messages.TimeSeriesSmoothingInconsistentTimeFrequency.Text);
            }
        }

        /// <summary>
        /// Maps a gap to a frequency by whole days, checked from the widest band down: 365 or 366
        /// is Yearly, 90 to 92 is Quarterly, 28 to 31 is Monthly, 7 is Weekly, and 1 is Daily.
        /// Otherwise an hour component of 1 gives Hourly. For example, a 92-day gap is Quarterly
        /// and a 30-day gap is Monthly, while gaps of 3 or 14 whole days throw.
        /// </summary>
        private TimeFrequency GetFrequency(TimeSpan difference)
        {
            if (difference.Days == 365 || difference.Days == 366)
            {
                return TimeFrequency.Yearly;
            }
            
            if (difference.Days >= 90 && difference.Days <= 92)
            {
                return TimeFrequency.Quarterly;
            }
            
            if (difference.Days >= 28 && difference.Days <= 31)
            {
                return TimeFrequency.Monthly;
            }
            if (difference.Days == 7)
            {
                return TimeFrequency.Weekly;
            }
            
            if (difference.Days == 1)
            {
                return TimeFrequency.Daily;
            }
            
            if (difference.Hours == 1)
            {
                return TimeFrequency.Hourly;
            }

            throw new CPException(StatsModel.Name + ": " + Localizable.Messages.TimeSeriesFrequencyCouldNotBeIdentified.Text);
        }

        /// <summary>
        /// Chooses the grouping rule from the aggregate frequency. Each aggregator receives a new
        /// RecordObject built from the seed record as its accumulator. Hourly, and any value
        /// without a case, throws NotSupportedException.
        /// </summary>
        private AggregateTimeSeries GetAggregateClass(TimeFrequency frequency, TimeSeriesAggregateType aggregatetype, RecordObject processed)
        {
            switch (frequency)
            {
                case TimeFrequency.Yearly:
                    return new AggregateTimeSeriesYearly(aggregatetype, new RecordObject(processed));
                case TimeFrequency.Monthly:
                    return new AggregateTimeSeriesMonthly(aggregatetype, new RecordObject(processed));
                case TimeFrequency.Daily:
                    return new AggregateTimeSeriesDaily(aggregatetype, new RecordObject(processed));
                case TimeFrequency.Quarterly:
                    return new AggregateTimeSeriesQuarterly(aggregatetype, new RecordObject(processed));
                case TimeFrequency.Weekly:
                    return new AggregateTimeSeriesWeekly(aggregatetype, new RecordObject(processed));
                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Only checks that a non-null value parses as a double; the value itself is left
        /// unchanged. Nulls pass here and are later read as 0 by the operations' fallbacks.
        /// </summary>
        private void ValidateDataType(object[] obj, int index)
        {
            if (obj[index] != null)
            {
                try
                {
                    double.Parse(obj[index].ToString());
                }
                catch (Exception ex)
                {
                    string fieldName = StatsModel.Layout.Fields[index].Name;
                    throw new CPException(string.Format(StatsModel.Name + ": " + Localizable.Messages.TimeSeriesSmoothingInvalidFieldDataType.Text, 
                        fieldName), ex.InnerException);
                }
            }
        }
    }

    #region Aggregate Classes

    /// <summary>
    /// Groups records for one aggregate frequency and runs one AggregateOperation against the
    /// accumulator record AggregateObject. Derived classes decide through Release when a group is
    /// complete.
    /// </summary>
    internal class AggregateTimeSeries
    {
        protected TimeFrequency DatasetFrequency;
        protected AggregateOperation operation;
        protected RecordObject AggregateObject;

        #region Derived methods

        public AggregateTimeSeries(TimeSeriesAggregateType type, RecordObject record)
        {            
            // The operation is handed this same AggregateObject reference, so its updates are what
            // GetRecordObject returns.
            AggregateObject = record;
            
            operation = type switch
            {
                TimeSeriesAggregateType.Sum => new AggregateOperationSum(AggregateObject),
                TimeSeriesAggregateType.Minimum => new AggregateOptionMinimum(AggregateObject),
                TimeSeriesAggregateType.Maximum => new AggregateOptionMaximum(AggregateObject),
                TimeSeriesAggregateType.Mean => new AggregateOperationAverage(AggregateObject),
                TimeSeriesAggregateType.Median => new AggregateOperationMedian(AggregateObject),
                TimeSeriesAggregateType.Variance => new AggregateOperationVariance(AggregateObject),
                TimeSeriesAggregateType.StandardDeviation => new AggregateOperationStandardDeviation(AggregateObject),
                _ => throw new NotSupportedException()
            };
        }

        /// <summary>
        /// Keeps the aggregator and its operation pointing at the same record. Updating only one
        /// would make them write to different records.
        /// </summary>
        public void SetRecordObject(RecordObject record)
        {
            AggregateObject = record;
            operation.SetRecordObject(AggregateObject);
        }

        public void SetOperation(AggregateOperation operation)
        {
            this.operation = operation;
        }

        public void SetFrequency(TimeFrequency frequency)
        {
            DatasetFrequency = frequency;
        }

        public RecordObject GetRecordObject()
        {
            return AggregateObject;
        }

        /// <summary>
        /// Folds the record into the operation, then stamps the accumulator's time slot with the
        /// record's date. If Release reports the group as complete, it finalizes the operation and
        /// returns true. The base Release always returns true, so without an override each record
        /// closes its group.
        /// </summary>
        public virtual bool Execute(INeedsTimeSeriesVariable tsm, RecordObject processedObject)
        {
            DateTime current = DateTime.Parse(processedObject.GetValue(tsm.Tindex).ToString());
            
            operation.Execute(processedObject, tsm.Tindex);
            AggregateObject.SetValue(tsm.Tindex, current);

            if (Release(current))
            {
                operation.Release(tsm.Tindex);
                return true;
            }

            return false;
        }

        protected virtual bool Release(DateTime current)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Finalizes a partial group without asking Release whether it is complete.
        /// </summary>
        public void InterruptOperation(int index)
        {
            operation.Release(index);
        }
    }

    /// <summary>
    /// Base for the per-field reductions. Every derived operation skips the time column at index
    /// and works on all other value positions.
    /// </summary>
    internal class AggregateOperation
    {
        protected RecordObject AggregateObject;

        public AggregateOperation(RecordObject record)
        {
            AggregateObject = record;
        }

        public void SetRecordObject(RecordObject record)
        {
            AggregateObject = record;
        }

        #region Derived methods

        public virtual void Execute(RecordObject processedObject, int index)
        {
        }

        public virtual void Release(int index)
        {
        }

        /// <summary>
        /// Adds the incoming value to the accumulator's value, reading null on either side as 0 and
        /// storing a double. For example, an accumulator of 2.5 plus an incoming 4 stores 6.5. Text
        /// that is not numeric makes double.Parse throw.
        /// </summary>
        protected void Add(RecordObject processedObject, int index)
        {
            var addendMeta = processedObject.GetValue(index);
            if (addendMeta is null)
                addendMeta = 0;

            var augendMeta = AggregateObject.GetValue(index) ?? 0;
            double addend = double.Parse(addendMeta.ToString());
            var augend = double.Parse(augendMeta.ToString());
            addend = addend + augend;
            AggregateObject.SetValue(index, addend);
        }

        /// <summary>
        /// Sample variance over the collected records, with nulls read as 0. For example, values 2,
        /// 4 and 6 give a mean of 4 and squared deviations summing to 8; with n = 3 the result is 8
        /// / 2 = 4. The mean comes from the list itself, while the divisor comes from the caller's
        /// n; an n of 1 or less returns 0.
        /// </summary>
        protected double ComputeVariance(System.Collections.Generic.List<RecordObject> RecordObjects, int n, int index)
        {
            double avg = RecordObjects.Select(x => x[index].TryGetDouble() ?? 0).Average();
            double sum = RecordObjects.Select(x => x[index].TryGetDouble() ?? 0).Sum(d => Math.Pow(d - avg, 2));
            return n > 1 ? sum / (n - 1) : 0;
        }

        #endregion Derived methods
    }

    /// <summary>
    /// Running sum across the non-time fields, starting from the values already in the accumulator.
    /// </summary>
    internal class AggregateOperationSum : AggregateOperation
    {
        public AggregateOperationSum(RecordObject record) : base(record) { }

        public override void Execute(RecordObject processedObject, int index)
        {
            for (int i = 0; i < processedObject.Values.Length; i++)
            {
                if (i != index)
                {
                    Add(processedObject, i);
                }
            }
        }
    }

    internal class AggregateOperationAverage : AggregateOperation
    {
        /// <summary>
        /// Starts at 1 because the seed record's values are already in the accumulator's sums.
        /// </summary>
        private int RecordCount = 1;
        
        public AggregateOperationAverage(RecordObject record) : base(record) { }

        public override void Execute(RecordObject processedObject, int index)
        {
            for (int i = 0; i < processedObject.Values.Length; i++)
            {
                if (i != index)
                {
                    Add(processedObject, i);
                }
            }

            RecordCount++;
        }

        /// <summary>
        /// Divides each running sum by the record count. For example, a seed of 3 plus an incoming
        /// 5 gives a sum of 8 over 2 records, stored as 4. The count is then reset for the next
        /// group.
        /// </summary>
        public override void Release(int index)
        {
            for (int i = 0; i < AggregateObject.Values.Length; i++)
            {
                if (i != index)
                {
                    var value = AggregateObject.GetValue(i) ?? 0;

                    double sum = double.Parse(value.ToString());
                    double average = sum / RecordCount;
                    AggregateObject.SetValue(i, average);
                }
            }

            RecordCount = 1;
        }
    }

    internal class AggregateOptionMinimum : AggregateOperation
    {
        public AggregateOptionMinimum(RecordObject record) : base(record) { }

        /// <summary>
        /// Keeps the smaller of the incoming and stored value for each field. Null on either side
        /// is read as 0, so a missing value competes as 0.
        /// </summary>
        public override void Execute(RecordObject processedObject, int index)
        {
            for (int i = 0; i < processedObject.Values.Length; i++)
            {
                if (i != index)
                {
                    var value = GetMinimum(processedObject, i);
                    AggregateObject.SetValue(i, value);
                }
            }
        }

        private double GetMinimum(RecordObject processedObject, int index)
        {
            var processedObjectValue = processedObject.GetValue(index) ?? 0;
            var aggregateObjectValue = AggregateObject.GetValue(index) ?? 0;

            var currentValue = double.Parse(processedObjectValue.ToString());
            var minValue = double.Parse(aggregateObjectValue.ToString());

            return currentValue < minValue ? currentValue : minValue;
        }
    }

    internal class AggregateOptionMaximum : AggregateOperation
    {
        public AggregateOptionMaximum(RecordObject record) : base(record) { }

        /// <summary>
        /// Keeps the larger of the incoming and stored value for each field, with null on either
        /// side read as 0.
        /// </summary>
        public override void Execute(RecordObject processedObject, int index)
        {
            for (int i = 0; i < processedObject.Values.Length; i++)
            {
                if (i != index)
                {
                    var value = GetMaximum(processedObject, i);
                    AggregateObject.SetValue(i, value);
                }
            }
        }

        private double GetMaximum(RecordObject processedObject, int index)
        {
            var processedObjectValue = processedObject.GetValue(index) ?? 0;
            var aggregateObjectValue = AggregateObject.GetValue(index) ?? 0;

            var currentValue = double.Parse(processedObjectValue.ToString());
            var maxValue = double.Parse(aggregateObjectValue.ToString());

            return currentValue > maxValue ? currentValue : maxValue;
        }
    }

    internal class AggregateOperationVariance : AggregateOperation
    {
        /// <summary>
        /// Counts the seed record placed in RecordObjects by the constructor.
        /// </summary>
        private int RecordCount = 1;
        
        private readonly System.Collections.Generic.List<RecordObject> RecordObjects;

        public AggregateOperationVariance(RecordObject record) : base(record)
        {
            RecordObjects = new System.Collections.Generic.List<RecordObject> { record };
        }

        /// <summary>
        /// Stores a RecordObject built from each incoming record. The variance itself is computed
        /// only on Release.
        /// </summary>
        public override void Execute(RecordObject processedObject, int index)
        {
            RecordObjects.Add(new RecordObject(processedObject));
            RecordCount++;
        }

        /// <summary>
        /// Writes the variance of each non-time field into the accumulator, then clears the
        /// collected records and resets the count to 1.
        /// </summary>
        public override void Release(int index)
        {
            for (int i = 0; i < AggregateObject.Values.Length; i++)
            {
                if (i != index)
                {
                    double variance = ComputeVariance(RecordObjects, RecordCount, i);
                    AggregateObject.SetValue(i, variance);
                }
            }

            RecordObjects.Clear();
            RecordCount = 1;
        }
    }

    internal class AggregateOperationStandardDeviation : AggregateOperation
    {
        private int RecordCount = 1;
        
        private readonly System.Collections.Generic.List<RecordObject> RecordObjects;

        public AggregateOperationStandardDeviation(RecordObject record) : base(record)
        {
            RecordObjects = new System.Collections.Generic.List<RecordObject> { record };
        }

        public override void Execute(RecordObject processedObject, int index)
        {
            RecordObjects.Add(new RecordObject(processedObject));
            RecordCount++;
        }

        /// <summary>
        /// Works like the variance operation but stores the square root, so a variance of 4 gives
        /// 2.
        /// </summary>
        public override void Release(int index)
        {
            for (int i = 0; i < AggregateObject.Values.Length; i++)
            {
                if (i != index)
                {
                    double standardDeviation = Math.Sqrt(ComputeVariance(RecordObjects, RecordCount, i));
                    AggregateObject.SetValue(i, standardDeviation);
                }
            }

            RecordObjects.Clear();
            RecordCount = 1;
        }
    }

    internal class AggregateOperationMedian : AggregateOperation
    {
        private int RecordCount = 1;
        
        private readonly System.Collections.Generic.List<RecordObject> RecordObjects;

        public AggregateOperationMedian(RecordObject record) : base(record)
        {
            RecordObjects = new System.Collections.Generic.List<RecordObject> { record };
        }

        public override void Execute(RecordObject processedObject, int index)
        {
            // Records are only collected here; the median is chosen on Release.
            RecordObjects.Add(new RecordObject(processedObject));
            RecordCount++;
        }

        public override void Release(int index)
        {
            for (int i = 0; i < AggregateObject.Values.Length; i++)
            {
                if (i != index)
                {
                    var value = GetMedian(i);
                    AggregateObject.SetValue(i, value);
                }
            }

            RecordObjects.Clear();
            RecordCount = 1;
        }

        /// <summary>
        /// Sorts the collected records by the field, with nulls read as 0, and takes the middle
        /// one. When RecordCount is even, it averages the two middle ones instead. For example,
        /// RecordCount 4 averages positions 2 and 1, and RecordCount 5 takes position 2.
        /// </summary>
        private double GetMedian(int index)
        {
            var sortedObjects = RecordObjects.OrderBy(x => x[index].TryGetDouble() ?? 0).ToList();

            if (IsEven(RecordCount))
            {
                var firstMid = sortedObjects.GetAt(RecordCount / 2)[index];
                var secMid = sortedObjects.GetAt((RecordCount - 1) / 2)[index];

                return ((firstMid.TryGetDouble() ?? 0) + (secMid.TryGetDouble() ?? 0)) / 2;
            }
            
            return sortedObjects.GetAt((RecordCount - 1) / 2)[index].TryGetDouble() ?? 0;
        }

        private bool IsEven(int recordCount)
        {
            return recordCount % 2 == 0;
        }
    }

    #endregion
}
