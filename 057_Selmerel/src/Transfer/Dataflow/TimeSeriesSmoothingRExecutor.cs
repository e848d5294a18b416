/*
 * Turns the error output of an R smoothing script into per-field messages. ErrorHandler pulls each
 * tagged entry out of the error text, and ParseErrorMessage splits each entry into message, field
 * and smoothing method. GetLocalizedErrorMessage then maps the raw R text to a localized message,
 * and the result is added to the item's FieldErrorMessages. The base handler runs only after every
 * entry has been mapped.
 */
using System;
using System.Text.RegularExpressions;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Dataflow
{
    internal class TimeSeriesSmoothingRExecutor : RExecuterBase
    {
        public TimeSeriesSmoothingRExecutor()
        {
        }

        public TimeSeriesSmoothingRExecutor(DataflowItemDataTimeSeriesSmoothing timeSeriesModel) : base(timeSeriesModel)
        {
        }

        private DataflowItemDataTimeSeriesSmoothing TimeSeriesModel => (DataflowItemDataTimeSeriesSmoothing)AnalyticsModel;

        /// <summary>
        /// Reason why this function is overridden is that error strings are formatted with multi-line output.
        /// </summary>
        /// <param name="errorStr">The error string to output.</param>
        public override void ErrorHandler(string errorStr, RArgumentsBase args)
        {
            TimeSeriesSmoothingRArguments arguments = (TimeSeriesSmoothingRArguments)args;
            // Captures the text between "LorlaviaError: " and the next "]"; one error string
            // can hold several such entries, one per match.
            string pattern = @"(?<=LorlaviaError: )(.*)(?=])";
            // The (.*) group is greedy and does not cross line breaks. Each match therefore runs
            // to the last "]" on its line, and separate entries need separate lines.
            MatchCollection matches = Regex.Matches(errorStr, pattern);

            foreach (System.Text.RegularExpressions.Match match in matches)
            {
                arguments.ItemData.FieldErrorMessages.Add(ParseErrorMessage(match.Value));
            }

            base.ErrorHandler(errorStr, args);
        }

        /// <summary>
        /// An entry such as "text,Sales,Method" gives a message built from "text", the field
        /// "Sales" and the method "Method". An entry with fewer than three comma-separated parts
        /// throws on the index.
        /// </summary>
        private TimeSeriesErrorMessage ParseErrorMessage(string value)
        {
            string[] splitValues = value.Split(',');

            var errorMessage = new TimeSeriesErrorMessage
            {
                Message = GetLocalizedErrorMessage(splitValues[0], splitValues[2]), Field = splitValues[1],
                SmoothingMethodType = splitValues[2]
            };

            return errorMessage;
        }

        private string GetLocalizedErrorMessage(string errorStr, string smoothingMethod)
        {
            // The checks run in order, and the first matching phrase wins. Text that matches none
            // of them ends in a CPException, which stops ErrorHandler's loop before
            // base.ErrorHandler runs.
            if (errorStr.Contains("No model able to be fitted"))
            {
                return Messages.TimeSeriesSmoothingNoModelAbleToFit.Text;
            }

            if (errorStr.Contains("'filter' is longer than time series"))
            {
                return Messages.InvalidTimeSeriesSmoothingFilter.Text;
            }

            if (errorStr.Contains("negative or zero"))
            {
                return Messages.NegativeOrZeroValuesTimeSeriesSmoothing.Text;
            }

            if (errorStr.Contains("all times contain an NA") || errorStr.Contains("missing values in object"))
            {
                return Messages.TimeSeriesSmoothingNullValues.Text;
            }

            if (errorStr.Contains("Forbidden model"))
            {
                return Messages.TimeSeriesSmoothingForbiddenModel.Text;
            }

            if (errorStr.Contains("time series should have frequency greater than 1."))
            {
                return Messages.TimeSeriesSmoothingNoSeasonalityOnYearlyFrequency.Text;
            }

            if (errorStr.Contains("observations to estimate seasonality"))
            {
                return Messages.TimeSeriesSmoothingMinimumObservationsforSeasonality.Text;
            }

            if (errorStr.Contains("Frequency too high"))
            {
                // The third part of the entry must be a SmoothingMethod member name, and that
                // member's description fills the message.
                var smoothingValue = (SmoothingMethod)Enum.Parse(typeof(SmoothingMethod), smoothingMethod);
                return string.Format(Messages.TimeSeriesSmoothingFrequencyTooHigh.Text,
                    EnumProcessor.GetDescription(typeof(SmoothingMethod),
                        smoothingValue));
            }

            // The message is prefixed with the model's name, and the raw R text is kept inside an
            // RScriptException.
            var errorMessage = TimeSeriesModel.Name + ": " + Messages.RScriptGeneratedError.Text;
            throw new CPException(errorMessage, new RScriptException(errorStr));
        }
    }
}
