/*
 * Runs per-record statistics preprocessing through helper processors and handles time-series
 * dates. StatsProcessor passes each record to every helper, keeps the last helper's result, and
 * releases a record only when every helper allows it. TimeSeriesProcessor validates and converts
 * the time column and detects the time frequency from the gap between consecutive records. When an
 * aggregate frequency is set, it holds records back while an aggregator builds a bucket, then
 * releases the aggregate record in their place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Base for a record-level helper. By default it passes records through unchanged and allows
/// release; derived helpers clear CanReleaseRecord to hold a record back.
/// </summary>
internal class StatsHelperProcessor
{
	protected readonly DataflowItemDataMultiGroupTransformation StatsModel;

	protected bool CanReleaseRecord { get; set; } = true;

	public StatsHelperProcessor(DataflowItemDataMultiGroupTransformation statsModel)
	{
		StatsModel = statsModel;
	}

	public virtual RecordObject Process(RecordObject processed)
	{
		return processed;
	}

	public bool ReleaseRecord()
	{
		return CanReleaseRecord;
	}

	/// <summary>
	/// Keeps the first skipFirst values in place and moves the value at index to position
	/// skipFirst. The other non-null values follow in their original order, and null slots are left
	/// at the end. Example: [a, b, c, d] with index 2 and skipFirst 0 gives [c, a, b, d]; [a, null,
	/// c] with index 2 gives [c, a, null].
	/// </summary>
	public void MoveToStart(RecordObject record, object[] obj, int index, int skipFirst = 0)
	{
		if (obj == null)
		{
			obj = record.GetValues().ToArray();
		}
		object[] array = new object[obj.Length];
		for (int i = 0; i < skipFirst; i++)
		{
			array[i] = obj[i];
		}
		array[skipFirst] = obj[index];
		int j = skipFirst;
		int num = skipFirst + 1;
		for (; j < obj.Length; j++)
		{
			if (j != index && obj[j] != null)
			{
				array[num] = obj[j];
			}
			else
			{
				num--;
			}
			num++;
		}
		record.SetValues(array);
	}
}
internal class StatsProcessor : ExpressionListSetProcessor
{
	private readonly DataflowItemDataMultiGroupTransformation StatsModel;

	private readonly List<StatsHelperProcessor> StatsProcessors;

	public TimeFrequency _TimeFrequency;

	protected RecordObject ProcessedObject;

	public bool ProcessInvoked;

	public int RecordCount;

	public StatsProcessor(DataflowRuntimeContext context, DataflowItemDataMultiGroupTransformation statsModel)
		: base(context, statsModel)
	{
		Context = context;
		StatsModel = statsModel;
		StatsProcessors = new List<StatsHelperProcessor>(2)
		{
			new DependentVariableProcessor(statsModel),
			new TimeSeriesProcessor(statsModel)
		};
	}

	public override void Process(IDataflowTask task)
	{
		ProcessInvoked = true;
	}

	public RecordObject PreProcessing(RecordObject processed, out bool release)
	{
		ProcessedObject = new RecordObject(processed, null);
		// Each helper gets the original processed record, not the previous helper's result, and
		// ProcessedObject is overwritten each time. The returned record is therefore the
		// time-series helper's, and changes pass between helpers only through edits to that shared
		// record.
		StatsProcessors.ForEach(delegate(StatsHelperProcessor processor)
		{
			ProcessedObject = processor.Process(processed);
		});
		release = StatsProcessors.All((StatsHelperProcessor processor) => processor.ReleaseRecord());
		return ProcessedObject;
	}

	public bool EndOfInput()
	{
		return StatsProcessors.All((StatsHelperProcessor processor) => processor.ReleaseRecord());
	}

	protected virtual void AssignDefaultValues(RecordObject recordObject)
	{
		// Fills only null fields, and only when the field's meta default is not blank; values
		// already present, including empty strings, are kept.
		for (int i = 0; i < recordObject.Meta.Elements.Count; i++)
		{
			if (recordObject[i] == null && !string.IsNullOrWhiteSpace(((MetaElement)recordObject.Meta.Elements[i]).DefaultValue))
			{
				recordObject[i] = ((MetaElement)recordObject.Meta.Elements[i]).DefaultValue;
			}
		}
	}

	public RecordObject GetAggregateObject()
	{
		TimeSeriesProcessor timeSeriesProcessor = StatsProcessors.Where((StatsHelperProcessor x) => x is TimeSeriesProcessor).Select((StatsHelperProcessor x) => (TimeSeriesProcessor)x).First();
		if (timeSeriesProcessor == null)
		{
			throw new Exception(string.Format(Localizable.Messages.UnrecognizedProcessorTypeP0.Text, typeof(TimeSeriesProcessor)));
		}
		return timeSeriesProcessor.GetAggregateObject();
	}

	/// <summary>
	/// Moves lastdate forward by record periods of frequency: Weekly with record 3 adds 21 days,
	/// and Quarterly with record 2 adds 6 months. For any other frequency it returns obj[0] as a
	/// DateTime when it parses, or else the raw value.
	/// </summary>
	public object GetNextDate(object[] obj, object lastdate, TimeFrequency frequency, int record)
	{
		return frequency switch
		{
			TimeFrequency.Hourly => DateTime.Parse(lastdate.ToString()).AddHours(record), 
			TimeFrequency.Daily => DateTime.Parse(lastdate.ToString()).AddDays(record), 
			TimeFrequency.Weekly => DateTime.Parse(lastdate.ToString()).AddDays(7 * record), 
			TimeFrequency.Quarterly => DateTime.Parse(lastdate.ToString()).AddMonths(3 * record), 
			TimeFrequency.Monthly => DateTime.Parse(lastdate.ToString()).AddMonths(record), 
			TimeFrequency.Yearly => DateTime.Parse(lastdate.ToString()).AddYears(record), 
			TimeFrequency.Minutes => DateTime.Parse(lastdate.ToString()).AddMinutes(record), 
			_ => DateTime.TryParse(obj[0].ToString(), out var result) ? result : obj[0], 
		};
	}

	public object GetNextDate(object obj, object lastdate, TimeFrequency frequency)
	{
		return frequency switch
		{
			TimeFrequency.Hourly => DateTime.Parse(lastdate.ToString()).AddHours(1.0), 
			TimeFrequency.Daily => DateTime.Parse(lastdate.ToString()).AddDays(1.0), 
			TimeFrequency.Weekly => DateTime.Parse(lastdate.ToString()).AddDays(7.0), 
			TimeFrequency.Quarterly => DateTime.Parse(lastdate.ToString()).AddMonths(3), 
			TimeFrequency.Monthly => DateTime.Parse(lastdate.ToString()).AddMonths(1), 
			TimeFrequency.Yearly => DateTime.Parse(lastdate.ToString()).AddYears(1), 
			TimeFrequency.Minutes => DateTime.Parse(lastdate.ToString()).AddMinutes(1.0), 
			_ => DateTime.TryParse(obj.ToString(), out var result) ? result : obj, 
		};
	}
}
internal class TimeSeriesProcessor : StatsHelperProcessor
{
	public bool AggregateStarted;

	public bool Initialized;

	private AggregateTimeSeries TimeSeriesAggregator;

	public TimeFrequency TimeFrequency { get; set; }

	public DateTime PreviousDate { get; set; }

	public DateTime FromDate { get; set; }

	public DateTime ToDate { get; set; }

	public TimeSeriesProcessor(DataflowItemDataMultiGroupTransformation statsModel)
		: base(statsModel)
	{
	}

	public override RecordObject Process(RecordObject processed)
	{
		// Records pass through untouched unless the model implements INeedsTimeSeriesVariable and
		// HasTimeVariable is not false.
		if (StatsModel is INeedsTimeSeriesVariable { HasTimeVariable: not false } tSModel)
		{
			object[] obj = processed.GetValues().ToArray();
			// Order matters here. The date is checked, then converted in place, and the gap to
			// PreviousDate is measured before PreviousDate advances below. Frequency detection
			// also has to come before AggregateByTime, which compares against the detected
			// frequency.
			CheckForNullDates(obj, tSModel.Tindex);
			ValidateDate(processed, obj, tSModel.Tindex);
			IdentifyTimeFrequency(obj, tSModel.Tindex);
			CanReleaseRecord = AggregateByTime(tSModel, processed);
			// When a bucket is released, the aggregator's record replaces the incoming one.
			// AggregateStarted is cleared so the next record starts a new bucket.
			if (CanReleaseRecord && AggregateStarted)
			{
				processed = TimeSeriesAggregator.GetRecordObject();
				AggregateStarted = false;
			}
			tSModel.TimeFrequencyType = ((tSModel.AggregateFrequencyType == TimeFrequency.None) ? TimeFrequency : tSModel.AggregateFrequencyType);
			DateTime lastDate = (PreviousDate = DateTime.Parse(obj[tSModel.Tindex].ToString()));
			ToDate = lastDate;
		}
		return processed;
	}

	private void CheckForNullDates(object[] obj, int timeSeriesIndex)
	{
		string GetErrorMessageWithField(int c)
		{
			string name = StatsModel.Layout.Fields[c].Name;
			string text = string.Format(Localizable.Messages.InvalidOrNullValues.Text, StatsModel.Name, name);
			return text ?? "";
		}
		string errorMessageWithField = GetErrorMessageWithField(timeSeriesIndex);
		// Null, whitespace-only, and the exact strings "NA" and "NaN" are all rejected with the
		// same message.
		if (obj[timeSeriesIndex] != null)
		{
			if (string.IsNullOrWhiteSpace(obj[timeSeriesIndex].ToString()))
			{
				throw new CPException(errorMessageWithField);
			}
			if (obj[timeSeriesIndex].ToString().Equals("NA") || obj[timeSeriesIndex].ToString().Equals("NaN"))
			{
				throw new CPException(errorMessageWithField);
			}
		}
		else
		{
			throw new CPException(errorMessageWithField);
		}
	}

	private void ValidateDate(RecordObject record, object[] obj, int index)
	{
		bool HasOffset(int f)
		{
			return StatsModel.Layout.Fields[f].DataType == DataType.DateTimeWithOffset;
		}
		if (obj[index] == null)
		{
			return;
		}
		try
		{
			// A whole number is read as a year and becomes the first day of that year. Fields
			// typed DateTimeWithOffset become DateTimeOffset, and all others DateTime. The
			// converted value is written back into obj and the record, and obj is later re-parsed
			// for frequency detection.
			if (int.TryParse(obj[index].ToString(), out var _))
			{
				obj[index] = new DateTime(int.Parse(obj[index].ToString()), 1, 1);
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
			string name = StatsModel.Layout.Fields[index].Name;
			string text = string.Format(Localizable.Messages.InvalidOrNullValues.Text, StatsModel.Name, name);
			throw new CPException(text, ex.InnerException);
		}
	}

	/// <summary>
	/// Returns null if no aggregation has started. If the last record was held back, the aggregator
	/// is first interrupted on the time index before its record is taken.
	/// </summary>
	public RecordObject GetAggregateObject()
	{
		if (TimeSeriesAggregator == null)
		{
			return null;
		}
		RecordObject recordObject;
		if (!CanReleaseRecord)
		{
			if (StatsModel is INeedsTimeSeriesVariable iNeedsTimeSeriesVariable)
			{
				TimeSeriesAggregator.InterruptOperation(iNeedsTimeSeriesVariable.Tindex);
			}
			recordObject = TimeSeriesAggregator.GetRecordObject();
		}
		else
		{
			recordObject = TimeSeriesAggregator.GetRecordObject();
		}
		return recordObject;
	}

	private bool AggregateByTime(INeedsTimeSeriesVariable tsm, RecordObject processed)
	{
		if (tsm.AggregateFrequencyType == TimeFrequency.None)
		{
			return true;
		}
		// The aggregate frequency's enum value must be greater than the detected frequency's,
		// otherwise a CPException is thrown.
		if (tsm.AggregateFrequencyType <= TimeFrequency)
		{
			string text = StatsModel.Name + ": " + Localizable.Messages.TimeSeriesSmoothingInvalidAggregateType.Text;
			throw new CPException(string.Format(text, TimeFrequency, tsm.AggregateFrequencyType));
		}
		// The first record of a bucket seeds a new aggregator with a copy of itself and is held
		// back.
		if (!AggregateStarted)
		{
			TimeSeriesAggregator = GetAggregateClass(tsm.AggregateFrequencyType, tsm.AggregateType, processed);
			AggregateStarted = true;
			return false;
		}
		object[] array = processed.GetValues().ToArray();
		for (int i = 0; i < array.Length; i++)
		{
			if (tsm.Tindex != i)
			{
				ValidateDataType(array, i);
			}
		}
		TimeSeriesAggregator.SetFrequency(TimeFrequency);
		return TimeSeriesAggregator.Execute(tsm, processed);
	}

	private void IdentifyTimeFrequency(object[] obj, int index)
	{
		// The first record only sets FromDate and PreviousDate, and the second fixes TimeFrequency
		// from its gap. Every later gap must map to that same frequency, or a CPException is
		// thrown.
		if (!Initialized)
		{
			FromDate = DateTime.Parse(obj[index].ToString());
			PreviousDate = FromDate;
			Initialized = true;
			return;
		}
		DateTime dateTime = DateTime.Parse(obj[index].ToString());
		TimeSpan difference = dateTime - PreviousDate;
		if (TimeFrequency == TimeFrequency.None)
		{
			TimeFrequency = GetFrequency(difference);
			return;
		}
		TimeFrequency frequency = GetFrequency(difference);
		if (frequency != TimeFrequency)
		{
			string text = StatsModel.Name + ": " + Localizable.Messages.TimeSeriesSmoothingInconsistentTimeFrequency.Text;
			throw new CPException(text);
		}
	}

	private TimeFrequency GetFrequency(TimeSpan difference)
	{
		// Checks the gap's Days component first, so a gap of 1 day and 5 hours counts as Daily and
		// a 30-day gap as Monthly. Hours is checked only after every day band fails. Gaps of 2
		// days or 45 minutes throw, and Minutes is never detected.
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

	private AggregateTimeSeries GetAggregateClass(TimeFrequency frequency, TimeSeriesAggregateType aggregatetype, RecordObject processed)
	{
		// Only yearly, monthly, daily, quarterly and weekly aggregation are built; any other
		// aggregate frequency throws NotImplementedException.
		return frequency switch
		{
			TimeFrequency.Yearly => new AggregateTimeSeriesYearly(aggregatetype, new RecordObject(processed, null)), 
			TimeFrequency.Monthly => new AggregateTimeSeriesMonthly(aggregatetype, new RecordObject(processed, null)), 
			TimeFrequency.Daily => new AggregateTimeSeriesDaily(aggregatetype, new RecordObject(processed, null)), 
			TimeFrequency.Quarterly => new AggregateTimeSeriesQuarterly(aggregatetype, new RecordObject(processed, null)), 
			TimeFrequency.Weekly => new AggregateTimeSeriesWeekly(aggregatetype, new RecordObject(processed, null)), 
			_ => throw new NotImplementedException(), 
		};
	}

	private void ValidateDataType(object[] obj, int index)
	{
		// Null values are skipped. Any other value must parse as a double, or a CPException naming
		// the field is thrown.
		if (obj[index] != null)
		{
			try
			{
				double.Parse(obj[index].ToString());
			}
			catch (Exception ex)
			{
				string name = StatsModel.Layout.Fields[index].Name;
				string text = StatsModel.Name + ": " + Localizable.Messages.TimeSeriesSmoothingInvalidFieldDataType.Text;
				throw new CPException(string.Format(text, name), ex.InnerException);
			}
		}
	}
}
