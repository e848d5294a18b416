/*
 * Turns a time-stamped record stream into a seasonal chart. The handler builds one aggregator,
 * matched to the data frequency, on the first usable record and passes each record to it; at end
 * of input it sets the x-axis ticks and has the aggregator write what remains. Each aggregator
 * maps a record's date to a 1-based slot in a fixed array sized for one season cycle. With a
 * yearly axis it writes one row per calendar year; otherwise it sums slots across years and splits
 * them into grouped rows between the plot provider's embed markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
	internal class PlotHandlerSeasonalPlot : PlotHandlerBase
	{
		private SeasonalAggregate SeasonalAggregator;
		/// <summary>
		/// Holds a record that arrived while the frequency was still None; each such call
		/// overwrites it, so only the latest one is replayed.
		/// </summary>
		private object[] PendingRecord;
		private bool Initialized;

		public PlotHandlerSeasonalPlot()
		{
		}

		public PlotHandlerSeasonalPlot(EChartsPlotProvider plotProvider) : base(plotProvider)
		{
		}

		public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel,
			HTMLWriter writer)
		{
			var plotProperties = (SeasonalPlotProperties) ((ISupportsVisualization) visualizationModel).PlotProperties;
			var timeModel = (INeedsTimeSeriesVariable) visualizationModel;
			var index = plotProperties.DataIndex;

			if (timeModel.TimeFrequencyType == TimeFrequency.None)
			{
				PendingRecord = obj;
				return;
			}

			if (timeModel.TimeFrequencyType == TimeFrequency.Yearly)
			{
				throw new Exception(Localizable.Messages.TimeSeriesForecastingNoSeasonalityOnYearlyFrequency.Text);
			}

			// The comparison uses the enum's underlying order, so the axis frequency must sort
			// strictly after the data frequency, which also rules out equal frequencies.
			if (plotProperties.YAxisFrequency <= timeModel.TimeFrequencyType)
			{
				throw new Exception(string.Format(
					Localizable.Messages.TimeSeriesPlotsInvalidYAxisTimeFrequency.Text,
					timeModel.TimeFrequencyType, plotProperties.YAxisFrequency));
			}

			// The data frequency picks the aggregator and its slot count, while the axis frequency
			// decides how slots are grouped into rows.
			if (!Initialized)
			{
				SeasonalAggregator = GetAggregator(timeModel.TimeFrequencyType);
				SeasonalAggregator.Initialize(timeModel.TimeFrequencyType, writer, plotProperties.YAxisFrequency);
				Initialized = true;
			}

			if(PendingRecord != null)
			{
				SeasonalAggregator.Execute(PendingRecord, plotProperties, timeModel.Tindex, index);
				PendingRecord = null;
			}

			SeasonalAggregator.Execute(obj, plotProperties, timeModel.Tindex, index);
		}

		private SeasonalAggregate GetAggregator(TimeFrequency timeFrequencyType)
		{
			return timeFrequencyType switch
			{
				TimeFrequency.Quarterly => new QuarterlyAggregate(plotProvider),
				TimeFrequency.Monthly => new MonthlyAggregate(plotProvider),
				TimeFrequency.Weekly => new WeeklyAggregate(plotProvider),
				TimeFrequency.Daily => new DailyAggregate(plotProvider),
				TimeFrequency.Hourly => new HourlyAggregate(plotProvider),
				_ => throw new NotImplementedException()
			};
		}

		public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
		{
			var plotProperties = (SeasonalPlotProperties) ((ISupportsVisualization) visualizationModel).PlotProperties;
			plotProperties.Xticks = SeasonalAggregator.GetXticks();
			SeasonalAggregator.Release(plotProperties);
		}
	}

	internal class SeasonalAggregate
	{
		/// <summary>
		/// Holds the y-axis frequency passed to Initialize, not the data frequency that sized
		/// Records.
		/// </summary>
		protected TimeFrequency TimeFrequency;
		protected object[] Records;
		protected DateTime CurrentDate;
		protected EChartsPlotProvider plotProvider;
		protected HTMLWriter Writer;
		/// <summary>
		/// Slot of the last record handled; it stays -1 until the first record, which keeps Execute
		/// from writing an empty row before any data.
		/// </summary>
		protected int previous = -1;
		private int previousYear = -1;
		/// <summary>
		/// True until the first row is written; WriteRecord skips the start marker for that row.
		/// </summary>
		protected bool first = true;

		public SeasonalAggregate(EChartsPlotProvider plotProvider)
		{
			this.plotProvider = plotProvider;
		}

		protected int Index { get; set; } = -1;

		/// <summary>
		/// Records is sized by the data frequency, for example 12 slots for monthly data, and an
		/// axis frequency the subclass rejects ends processing with an exception.
		/// </summary>
		public void Initialize(TimeFrequency frequency, HTMLWriter writer, TimeFrequency yfrequency)
		{
			var size = GetXticksSize(frequency);
			Records = new object[size];
			TimeFrequency = yfrequency;
			Writer = writer;

			if (!IsSupported(yfrequency))
			{
				throw new Exception(String.Format(Localizable.Messages.TimeSeriesPlotsP0FrequencyDoesNotSupportP1Frequency.Text, frequency, yfrequency));
			}
		}

		/// <summary>
		/// The timestamp is parsed with DateTime.Parse under the current culture; SetIndex must run
		/// before either branch because both read Index.
		/// </summary>
		public void Execute(object[] obj, PlotPropertiesBase plotProperties, int timeindex, int dataIndex)
		{
			CurrentDate = DateTime.Parse(obj[timeindex].ToString() ?? string.Empty);

			SetIndex(CurrentDate);
			// For a yearly axis each year becomes one series. When the year changes after at
			// least one record, the previous year's row is written and the slots are cleared.
			if (TimeFrequency == TimeFrequency.Yearly)
			{
				if (CurrentDate.Year != previousYear && previous != -1)
				{
					WriteRecord(Records, first, last: false);
					// The row just written belongs to the year of the record before the one that
					// started the new cycle.
					var year = previousYear;
					plotProperties.Dimensions.Add($@"""{year}""");
					// Cleared slots print as empty entries, so months missing from the new year
					// leave gaps instead of carrying last year's values.
					Records.SetAll(null);
					first = false;
				}
				// In this mode a later record for the same slot in the same year replaces the
				// earlier value instead of adding to it.
				if (obj[dataIndex] != null)
					Records[Index - 1] = double.Parse(obj[dataIndex].ToString() ?? 0.ToString());
			}
			else
			{
				Aggregate(obj, dataIndex);
			}

			previous = Index;
			previousYear = CurrentDate.Year;
		}

		protected virtual void SetIndex(DateTime currentDate)
		{
		}

		/// <summary>
		/// Sums across all years: monthly values 5 for March 2020 and 7 for March 2021 both land in
		/// slot 2, which ends as 12. An empty slot counts as 0.
		/// </summary>
		protected virtual void Aggregate(object[] obj, int dataIndex)
		{
			if (obj[dataIndex] != null)
			{
				if (!double.TryParse(Records[Index - 1]?.ToString(), out var currentData))
					currentData = 0.0;
				Records[Index - 1] = currentData + double.Parse(obj[dataIndex].ToString() ?? 0.ToString());
			}
		}

		/// <summary>
		/// The yearly row still open is written without a trailing stop marker and is labelled with
		/// the year of the last record.
		/// </summary>
		public void Release(PlotPropertiesBase plotProperties)
		{
			if (TimeFrequency == TimeFrequency.Yearly)
			{
				WriteRecord(Records, first, last: true);
				plotProperties.Dimensions.Add($@"""{CurrentDate.Year}""");
			}
			else
			{
				Segregate(plotProperties);
			}
		}

		protected virtual void Segregate(PlotPropertiesBase plotProperties)
		{
		}

		/// <summary>
		/// Largest slot count per cycle: 53 covers a partial last week, 366 the leap day and 168
		/// the hours of a week.
		/// </summary>
		public int GetXticksSize(TimeFrequency frequency)
		{
			return frequency switch
			{
				TimeFrequency.Quarterly => 4,
				TimeFrequency.Monthly => 12,
				TimeFrequency.Weekly => 53,
				TimeFrequency.Daily => 366,
				TimeFrequency.Hourly => 168,
				_ => throw new NotImplementedException()
			};
		}

		public virtual string[] GetXticks()
		{
			return null;
		}

		public virtual bool IsSupported(TimeFrequency frequency)
		{
			return true;
		}

		/// <summary>
		/// With three rows the output is data, stop, start, data, stop, start, data: the first row
		/// goes into a block that is already open, and the last leaves its block open for the
		/// caller.
		/// </summary>
		protected void WriteRecord(object[] obj, bool first, bool last)
		{
			if (!first)
			{
				Writer.Write(plotProvider.StartEmbedData());
			}

			var data = obj.Select(x => Convert.ToString(x, CultureInfo.InvariantCulture)).Aggregate((a, b) => a + "," + b);
			Writer.Write(data ?? "");
			if (!last)
			{
				Writer.Write(plotProvider.StopEmbedData());
			}
		}
	}

	internal class MonthlyAggregate : SeasonalAggregate
	{
		public MonthlyAggregate(EChartsPlotProvider plotProvider) : base(plotProvider)
		{
		}

		protected override void SetIndex(DateTime currentDate)
		{
			Index = currentDate.Month;
		}

		/// <summary>
		/// Writes four rows of three month slots labelled Q1 to Q4; for i = 2 the row skips 6 slots
		/// and takes July to September.
		/// </summary>
		protected override void Segregate(PlotPropertiesBase plotProperties)
		{
			for (int i = 0, take = 3; i < 4; i++)
			{
				var last = i == 3;
				var data = Records.Skip(i * 3).Take(take).ToArray();
				WriteRecord(data, first, last);
				first = false;
				plotProperties.Dimensions.Add($@"""Q{i + 1}""");
			}
		}

		public override string[] GetXticks()
		{
			return TimeFrequency switch
			{
				TimeFrequency.Quarterly => GetQuarterlyMonths(),
				TimeFrequency.Yearly => GetYearlyMonths(),
				_ => throw new NotImplementedException()
			};
		}

		private string[] GetYearlyMonths()
		{
			var list = new List<string>();
			// MonthNames has a thirteenth entry that is empty in twelve-month calendars; the check
			// drops it before each name is cut to three letters.
			foreach (var name in System.Globalization.DateTimeFormatInfo.CurrentInfo.MonthNames)
			{
				if (!name.Equals(string.Empty))
				{
					list.Add(name.Substring(0, 3));
				}
			}
			return list.ToArray();
		}

		private string[] GetQuarterlyMonths()
		{
			return new[] {"M1", "M2", "M3"};
		}
	}

	internal class QuarterlyAggregate : SeasonalAggregate
	{
		public QuarterlyAggregate(EChartsPlotProvider plotProvider) : base(plotProvider)
		{
		}

		protected override void SetIndex(DateTime currentDate)
		{
			Index = currentDate.Quarter();
		}

		public override string[] GetXticks()
		{
			return new[] {"Q1", "Q2", "Q3", "Q4"};
		}
	}

	internal class WeeklyAggregate : SeasonalAggregate
	{
		public WeeklyAggregate(EChartsPlotProvider plotProvider) : base(plotProvider)
		{
		}

		protected override void SetIndex(DateTime currentDate)
		{
			Index = currentDate.GetWeekOfYear();
		}

		/// <summary>
		/// Writes four rows of 13 week slots; the last takes 14, so for i = 3 it covers slots 39 to
		/// 52 and week 53 lands in Q4.
		/// </summary>
		protected override void Segregate(PlotPropertiesBase plotProperties)
		{
			for (int i = 0, take = 13; i < 4; i++)
			{
				var last = i == 3;
				var count = last ? take + 1 : take;
				var data = Records.Skip(i * take).Take(count).ToArray();
				WriteRecord(data, first, last);
				first = false;
				plotProperties.Dimensions.Add($@"""Q{i + 1}""");
			}
		}

		public override string[] GetXticks()
		{
			var limit = TimeFrequency == TimeFrequency.Yearly ? 53 : 14;
			var shiftBy1 = new string[limit];
			for (int i = 0; i < limit; i++)
			{
				shiftBy1[i] = $"W{i + 1}";
			}
			return shiftBy1;
		}

		public override bool IsSupported(TimeFrequency frequency)
		{
			return frequency != TimeFrequency.Monthly;
		}
	}

	internal class DailyAggregate : SeasonalAggregate
	{
		public DailyAggregate(EChartsPlotProvider plotProvider) : base(plotProvider)
		{
		}

		/// <summary>
		/// In non-leap years, days after 28 February shift up by one, so 1 March 2021 (day 60) and
		/// 1 March 2020 (day 61) both get index 61, and the leap-day slot stays empty.
		/// </summary>
		protected override void SetIndex(DateTime currentDate)
		{
			Index = CurrentDate.DayOfYear;
			if (!DateTime.IsLeapYear(CurrentDate.Year)
				&& Index > 59)
			{
				Index += 1;
			}
		}

		protected override void Segregate(PlotPropertiesBase plotProperties)
		{
			// Monthly rows take each month of the leap year 2020 in turn: skip 0 take 31, skip 31
			// take 29, skip 60 take 31. Quarterly rows take 91, 91, 92 and 92 days, which together
			// fill the 366 slots.
			int skip = 0, take = 0;
			var count = TimeFrequency == TimeFrequency.Monthly ? 12 : 4;
			for (var i = 0; i < count; i++)
			{
				var last = i == count - 1;
				if (TimeFrequency == TimeFrequency.Monthly)
				{
					take = DateTime.DaysInMonth(2020, i + 1);
					skip = (i == 0 ? 0 : DateTime.DaysInMonth(2020, i)) + skip;

					plotProperties.Dimensions.Add($@"""M{i + 1}""");
				}
				else if (TimeFrequency == TimeFrequency.Quarterly)
				{
					skip += take;
					take = i <= 1 ? 91 : 92;
					plotProperties.Dimensions.Add($@"""Q{i + 1}""");
				}
				var data = Records.Skip(skip).Take(take).ToArray();
				WriteRecord(data, first, last);
				first = false;
			}
		}

		public override string[] GetXticks()
		{
			var count = TimeFrequency switch
			{
				TimeFrequency.Weekly => 7,
				TimeFrequency.Monthly => 31,
				TimeFrequency.Quarterly => 92,
				TimeFrequency.Yearly => 366,
				_ => throw new NotImplementedException()
			};

			var xticks = new string[count];
			for (var i = 0; i < count; i++)
			{
				xticks[i] = $"D{i + 1}";
			}

			return xticks;
		}

		public override bool IsSupported(TimeFrequency frequency)
		{
			return frequency != TimeFrequency.Weekly;
		}
	}

	internal class HourlyAggregate : SeasonalAggregate
	{
		public HourlyAggregate(EChartsPlotProvider plotProvider) : base(plotProvider)
		{
		}

		/// <summary>
		/// DayOfWeek counts from Sunday as 0, so Monday 13:00 gives 24 * 1 + 13 + 1 = 38, which is
		/// slot 37; the values run from 1 to 168.
		/// </summary>
		protected override void SetIndex(DateTime currentDate)
		{
			var day = (int) currentDate.DayOfWeek;
			var hour = currentDate.Hour;

			Index = 24 * day + hour + 1;
		}

		protected override void Segregate(PlotPropertiesBase plotProperties)
		{
			var days = EnumProcessor.GetDescriptions(typeof(DayOfWeek));

			// Row i holds slots i*24 to i*24+23, the hours of DayOfWeek value i, and is labelled
			// with the first three characters of the i-th description.
			for (var i = 0; i < 7; i++)
			{
				var last = i == 6;
				var data = Records.Skip(i * 24).Take(24).ToArray();
				WriteRecord(data, first, last);
				first = false;

				plotProperties.Dimensions.Add("\"" + days[i].Substring(0,3) + "\"");
			}
		}

		public override string[] GetXticks()
		{
			var count = 24;
			var xticks = new string[count];

			for (var i = 0; i < count; i++)
			{
				xticks[i] = $"H{i + 1}";
			}

			return xticks;
		}

		public override bool IsSupported(TimeFrequency frequency)
		{
			return frequency == TimeFrequency.Daily;
		}
	}
}
