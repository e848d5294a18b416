/*
 * Lays time-stamped values onto a fixed seasonal grid and writes them as comma-separated series.
 * Subclasses map each date to a 1-based slot in Records: hour of week, day of year, week, month or
 * quarter. Execute either writes one series per calendar year or, for other grouping frequencies,
 * sums values per slot until Release splits the grid into sub-period series. Calls run Initialize,
 * then Execute once per row, then Release; the first, previous and previousYear fields carry state
 * between them.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;
using System;
using System.Collections.Generic;
using System.Linq;
using static System.Net.Mime.MediaTypeNames;

namespace Selmerel.Transfer
{
    internal class SeasonalAggregate 
    {
        protected DateTime CurrentDate;
        protected int Index { get; set; } = -1;
        protected EChartsPlotProvider plotProvider;
        protected object[] Records;
        /// <summary>
        /// Holds the grouping frequency passed as yfrequency, not the frequency that sized Records.
        /// </summary>
        protected TimeFrequency TimeFrequency;
        protected HTMLWriter Writer;
        /// <summary>
        /// True until a series has been written; WriteRecord omits the start marker while it is
        /// true.
        /// </summary>
        protected bool first = true;
        /// <summary>
        /// The previous row's slot. It is -1 only before the first row, so it marks whether any row
        /// has been seen.
        /// </summary>
        protected int previous = -1;
        private int previousYear = -1;

        public SeasonalAggregate(EChartsPlotProvider plotProvider)
        {
            this.plotProvider = plotProvider;
        }

        public void Initialize(TimeFrequency frequency, HTMLWriter writer, TimeFrequency yfrequency)
        {
            // Records gets one slot per position on the base frequency's grid. A frequency not
            // listed, including Yearly, throws NotImplementedException.
            var size = GetXticksSize(frequency);
            Records = new object[size];
            TimeFrequency = yfrequency;
            this.Writer = writer;

            // The check runs after Records and Writer are set, but an unsupported pair still
            // throws before any row is processed.
            if (!IsSupported(yfrequency))
            {
                throw new Exception(string.Format(Localizable.Messages.TimeSeriesPlotsP0FrequencyDoesNotSupportP1Frequency.Text, frequency, yfrequency));
            }
        }

        /// <summary>
        /// Records must arrive in date order for the yearly grouping, because a new year is
        /// detected when the year changes after another record.
        /// </summary>
        public void Execute(object?[] obj, PlotPropertiesBase plotProperties, int timeindex, int dataIndex)
        {
            // The time field's text is parsed by DateTime.Parse under the current culture.
            CurrentDate = DateTime.Parse(obj[timeindex].ToString());

            SetIndex(CurrentDate);

            if (this.TimeFrequency == TimeFrequency.Yearly)
            {
                // A change of year after any earlier record means a new year has started, so
                // the completed year is written and labelled with the previous year. Example: a
                // record dated in January 2021 after December 2020 writes the series labelled
                // "2020".
                if (CurrentDate.Year != previousYear && previous != -1)
                {
                    WriteRecord(Records, first, last: false);

                    var year = previousYear;

                    plotProperties.Dimensions.Add($"\"{year}\"");
                    Records.SetAll(null);
                    first = false;
                }

                // A yearly series stores each slot's latest value rather than a sum, so a second
                // row in the same slot replaces the first.
                if (obj[dataIndex] != null)
                    Records[Index - 1] = double.Parse(obj[dataIndex].ToString());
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

        protected virtual void Aggregate(object?[] obj, int dataIndex)
        {
            // The row's value is added to its slot. An empty slot fails TryParse and starts from
            // 0, so the first value is stored as is; a null value leaves the slot unchanged.
            if (obj[dataIndex] != null)
            {
                if (!double.TryParse(Records[Index - 1]?.ToString(), out var result))
                    result = 0;

                Records[Index - 1] = result + double.Parse(obj[dataIndex].ToString());
            }
        }

        public void Release(PlotPropertiesBase plotProperties)
        {
            if (this.TimeFrequency == TimeFrequency.Yearly)
            {
                // The final year is written here and labelled with the last row's year, since no
                // later row triggers it in Execute.
                WriteRecord(Records, first, last: true);

                plotProperties.Dimensions.Add($"\"{CurrentDate.Year}\"");
            }
            else
            {
                Segregate(plotProperties);
            }
        }
        
        protected virtual void Segregate(PlotPropertiesBase plotProperties)
        {
        }

        
        public int GetXticksSize(TimeFrequency frequency)
        {
            // Sizes cover the largest period of each grid: 168 is 7 days of 24 hours, and 366
            // leaves room for 29 February.
            var i = frequency switch
            {
                TimeFrequency.Hourly => 168,
                TimeFrequency.Daily => 366,
                TimeFrequency.Weekly => 53,
                TimeFrequency.Quarterly => 4,
                TimeFrequency.Monthly => 12,
                _ => throw new NotImplementedException()
            };
            return i;
        }

        public virtual string[] GetXticks()
        {
            return null;
        }

        public virtual bool IsSupported(TimeFrequency frequency)
        {
            return true;
        }

        protected void WriteRecord(object?[] obj, bool first, bool last)
        {
            if (!first)
                Writer.Write(plotProvider.StartEmbedData());

            // Null slots become empty positions because string concatenation treats null as empty,
            // so slots 1, null, 3 are written as 1,,3. Values use invariant formatting.
            var s = obj.Select(x =>
            {
                if (x == null) return null;
                return Convert.ToString(x, System.Globalization.CultureInfo.InvariantCulture);
            }).Aggregate((a, b) => a + "," + b);

            Writer.Write(s ?? "");
            
            if (!last)
                Writer.Write(plotProvider.StopEmbedData());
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

        protected override void Segregate(PlotPropertiesBase plotProperties)
        {
            for (int i = 0; i < 4; i++)
            {
                var last = i == 3;

                // Twelve monthly slots are split into four quarters of three months each.
                var quarter = Records.Skip(i * 3).Take(3).ToArray();
                WriteRecord(quarter, first, last);
                first = false;

                plotProperties.Dimensions.Add($"\"Q{i + 1}\"");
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
            var monthNames = new List<string>();
            var monthNames2 = System.Globalization.DateTimeFormatInfo.CurrentInfo.MonthNames;
            foreach (var variable in monthNames2)
            {
                // MonthNames ends with an empty entry for twelve-month calendars, which is
                // skipped; the rest are cut to their first three letters.
                if (!variable.Equals(string.Empty))
                {
                    monthNames.Add(variable[..3]);
                }
            }

            return monthNames.ToArray();
        }
        private string[] GetQuarterlyMonths()
        {
            var months = new string[] { "M1", "M2", "M3" };
            return months;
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
            var quarters = new string[] { "Q1", "Q2", "Q3", "Q4" };
            return quarters;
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

        protected override void Segregate(PlotPropertiesBase plotProperties)
        {
            for (int i = 0; i < 4; i++)
            {
                var last = i == 3;
                // Fifty-three weekly slots split as 13, 13, 13 and 14 weeks, so the last quarter
                // takes the final slot.
                var days = last ? 14 : 13;

                var quarter = Records.Skip(i * 13).Take(days).ToArray();
                WriteRecord(quarter, first, last);
                first = false;

                plotProperties.Dimensions.Add($"\"Q{i + 1}\"");
            }
        }
        public override string[] GetXticks()
        {
            var weekCount = TimeFrequency == TimeFrequency.Yearly ? 53 : 14;
            var weeks = new string[weekCount];
            for (int i = 0; i < weekCount; i++)
            {
                weeks[i] = $"W{i + 1}";
            }

            return weeks;
        }

        public override bool IsSupported(TimeFrequency frequency)
        {
            // Weekly slots cannot be grouped by month.
            return frequency != TimeFrequency.Monthly;
        }
    }

    internal class DailyAggregate : SeasonalAggregate
    {
        public DailyAggregate(EChartsPlotProvider plotProvider) : base(plotProvider)
        {
        }

        protected override void SetIndex(DateTime currentDate)
        {
            Index = CurrentDate.DayOfYear;
            // In a non-leap year every day after 28 February (day 59) moves up one slot. Each
            // calendar date then keeps the same slot in every year, and slot 60 stays empty.
            // Example: 1 March is day 60 in a non-leap year and lands on 61, as in a leap year.
            if (!DateTime.IsLeapYear(CurrentDate.Year))
            {
                if (Index > 59)
                    Index += 1;
            }
        }


        protected override void Segregate(PlotPropertiesBase plotProperties)
        {
            int skip= 0;
            int take=0;

            int count = TimeFrequency switch
            {
                TimeFrequency.Monthly => 12,
                TimeFrequency.Quarterly => 4,
                _ => throw new NotImplementedException()
            };

            for (int i = 0; i < count; i++)
            {
                var last = i == count - 1;
                if (TimeFrequency == TimeFrequency.Monthly)
                {
                    // Month lengths come from a leap year to match the 366-slot grid. January
                    // takes slots 0 to 30, February starts at skip 31 with 29 days, and March
                    // starts at skip 60.
                    take = DateTime.DaysInMonth(year: 2020, month: i + 1);
                    var dayCount = i == 0 ? 0 : DateTime.DaysInMonth(2020, i);
                    skip = dayCount + skip;
                    
                    plotProperties.Dimensions.Add($"\"M{i + 1}\"");
                }
                else if (TimeFrequency == TimeFrequency.Quarterly)
                {
                    skip += take;
                    // Leap-year quarters have 91, 91, 92 and 92 days. Skip grows by the previous
                    // take, giving starts 0, 91, 182 and 274.
                    take = i <= 1 ? 91 : 92;
                    plotProperties.Dimensions.Add($"\"Q{i + 1}\"");
                }

                var quarter = Records.Skip(skip).Take(count: take).ToArray();

                WriteRecord(quarter, first, last);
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
            var days = new string[count];
            for (int i = 0; i < count; i++)
            {
                days[i] = $"D{i + 1}";
            }

            return days;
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

        protected override void SetIndex(DateTime currentDate)
        {
            // DayOfWeek counts from Sunday as 0, so slots run Sunday through Saturday. Example:
            // Monday 03:00 gives 24 + 3 + 1 = 28.
            int day = (int)currentDate.DayOfWeek;
            int hours = currentDate.Hour;

            Index = (24 * day) + hours + 1;
        }
        protected override void Segregate(PlotPropertiesBase plotProperties)
        {
            var daysNames = EnumProcessor.GetDescriptions(typeof(DayOfWeek));
            for (int i = 0; i < 7; i++)
            {
                var last = i == 6;
                
                // Each day's 24 hourly slots become one series, labelled with the first three
                // letters of the matching day description.
                var quarter = Records.Skip(i * 24).Take(24).ToArray();
                WriteRecord(quarter, first, last);
                first = false;

                plotProperties.Dimensions.Add("\"" + daysNames[i][..3] + "\"");
            }
        }

        public override string[] GetXticks()
        {
            var count = 24;
            var hours = new string[count];
            for (int i = 0; i < count; i++)
            {
                hours[i] = $"H{i + 1}";
            }

            return hours;
        }

        public override bool IsSupported(TimeFrequency frequency)
        {
            // Hour-of-week slots are only grouped by day.
            return frequency == TimeFrequency.Daily;
        }

    }
}
