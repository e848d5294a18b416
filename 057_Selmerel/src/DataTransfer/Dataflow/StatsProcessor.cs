/*
 * Runs each record of a multi-group transformation through two statistics helpers: first one for
 * the dependent variable, then one for the time series. PreProcessing passes the record to both
 * helpers and reports whether every helper is ready to release output. At end of input,
 * GetAggregateObject takes the group still being built from the time-series helper. The two
 * GetNextDate overloads step a date forward by a known frequency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Dataflow
{
    internal class StatsProcessor : ExpressionListSetProcessor
    {
        private readonly List<StatsHelperProcessor> StatsProcessors;
        private readonly DataflowItemDataMultiGroupTransformation StatsModel;
        protected RecordObject ProcessedObject;
        public bool ProcessInvoked;
        public int RecordCount;

        public TimeFrequency _TimeFrequency;

        public StatsProcessor(DataflowRuntimeContext context, DataflowItemDataMultiGroupTransformation statsModel) : 
            base(context, statsModel)
        {
            Context = context;
            StatsModel = statsModel;
            // Order matters here. PreProcessing keeps only the last helper's output, so the
            // time-series helper must come last for its grouped record to be the one returned.
            StatsProcessors = new List<StatsHelperProcessor> { new DependentVariableProcessor(statsModel), new TimeSeriesProcessor(statsModel) };
        }

        /// <summary>
        /// This only records that the step ran. Per-record work goes through PreProcessing.
        /// </summary>
        public override void Process(IDataflowTask task)
        {
            ProcessInvoked = true;
        }
        public RecordObject PreProcessing(RecordObject processed, out bool release)
        {    
            ProcessedObject = new RecordObject(processed,null);
            // Each helper receives the original input record, not the previous helper's output.
            // ProcessedObject therefore ends up as whatever the last helper returns, and the
            // record built just above is replaced.
            StatsProcessors.ForEach(processor => { ProcessedObject = processor.Process(processed); });            
            // release is true only when every helper agrees. It is false while any helper is still
            // holding back its output, such as a time-series group that is not yet complete.
            release = StatsProcessors.All(processor => processor.ReleaseRecord());
            return ProcessedObject;
        }

        /// <summary>
        /// This applies the same all-helpers test as PreProcessing without feeding in a record.
        /// </summary>
        public bool EndOfInput()
        {
            return StatsProcessors.All(processor => processor.ReleaseRecord());
        }

        protected void AssignDefaultValues(RecordObject recordObject)
        {
            // Only empty slots whose element default is not blank are filled. Every element in
            // Meta.Elements must implement IHasDefaultValue, or the cast throws.
            for (int i = 0; i < recordObject.Meta.Elements.Count; i++)
            {
                if (recordObject[i] == null && !string.IsNullOrWhiteSpace(((IHasDefaultValue)recordObject.Meta.Elements[i]).DefaultValue))
                {
                    recordObject[i] = ((IHasDefaultValue)recordObject.Meta.Elements[i]).DefaultValue;
                }
            }
        }
        public RecordObject GetAggregateObject()
        {
            // This picks the single TimeSeriesProcessor created in the constructor. That helper
            // returns null when it never started an aggregation.
            var processor =StatsProcessors.Where(x => x is TimeSeriesProcessor).Select(x => x as TimeSeriesProcessor).First();
            
            if (processor is null)
            {
                throw new Exception(string.Format(Localizable.Messages.UnrecognizedProcessorTypeP0.Text,typeof(TimeSeriesProcessor)));
            }
            
            return processor.GetAggregateObject();
        }

        /// <summary>
        /// Projects record steps past lastdate, which is read back from its string form with
        /// DateTime.Parse. For example, Weekly with record 3 adds 21 days, and Quarterly with
        /// record 2 adds 6 months. Frequencies without a case fall back to obj[0], parsed as a
        /// DateTime when possible and otherwise returned as is.
        /// </summary>
        public object GetNextDate(object[] obj, object lastdate, TimeFrequency frequency, int record)
        {
            object date;

            switch (frequency)
            {
                case TimeFrequency.Hourly:
                    date = DateTime.Parse(lastdate.ToString()).AddHours(record);
                    break;
                case TimeFrequency.Daily:
                    date = DateTime.Parse(lastdate.ToString()).AddDays(record);
                    break;
                case TimeFrequency.Weekly:
                    date = DateTime.Parse(lastdate.ToString()).AddDays(7*record);
                    break;
                case TimeFrequency.Quarterly:
                    date = DateTime.Parse(lastdate.ToString()).AddMonths(3 * record);
                    break;
                case TimeFrequency.Monthly:
                    date = DateTime.Parse(lastdate.ToString()).AddMonths(record);
                    break;
                case TimeFrequency.Yearly:
                    date = DateTime.Parse(lastdate.ToString()).AddYears(record);
                    break;
                default:
                    {
                        date = DateTime.TryParse(obj[0].ToString(), out DateTime value) ? value : obj[0];
                        break;
                    }
            }
            return date;
        }

        /// <summary>
        /// Single-step form of the overload above, equivalent to passing record = 1. Its fallback
        /// is obj itself rather than the first element of an array.
        /// </summary>
        public object GetNextDate(object obj, object lastdate, TimeFrequency frequency)
        {
            object date;

            switch (frequency)
            {
                case TimeFrequency.Hourly:
                    date = DateTime.Parse(lastdate.ToString()).AddHours(1);
                    break;
                case TimeFrequency.Daily:
                    date = DateTime.Parse(lastdate.ToString()).AddDays(1);
                    break;
                case TimeFrequency.Weekly:
                    date = DateTime.Parse(lastdate.ToString()).AddDays(7);
                    break;
                case TimeFrequency.Quarterly:
                    date = DateTime.Parse(lastdate.ToString()).AddMonths(3);
                    break;
                case TimeFrequency.Monthly:
                    date = DateTime.Parse(lastdate.ToString()).AddMonths(1);
                    break;
                case TimeFrequency.Yearly:
                    date = DateTime.Parse(lastdate.ToString()).AddYears(1);
                    break;
                default:
                    {
                        date = DateTime.TryParse(obj.ToString(), out DateTime value) ? value : obj;
                        break;
                    }
            }
            return date;
        }
    }
}
