/*
 * Turns the R plot error about a series with too few periods into a localized exception that names
 * the frequency and the minimum point count. Every other error goes to the base handler.
 */
using System;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Dataflow
{
    internal class TimeSeriesPlotsRExecutor : RExecuterBase
    {
        public override void ErrorHandler(string errorStr, RArgumentsBase args)
        {
            TimeSeriesPlotsRArguments arguments = (TimeSeriesPlotsRArguments)args;

            if (errorStr.Contains("time series has no or less than 2 periods"))
            {
                var frequency = EnumProcessor.GetDescription(typeof(TimeFrequency), arguments.ItemData.TimeFrequencyType);
                // Two full cycles are required, so a frequency of 12 gives 24 points. The raw R
                // text is kept as the inner exception.
                int minimumPoints = arguments.TimeFrequency * 2;
                throw new Exception(
                    string.Format(Messages.TimeSeriesPlotsNoSeasonalCyclesForP0ProvideP1Points.Text, frequency, minimumPoints),
                    new Exception(errorStr));
            }

            base.ErrorHandler(errorStr, args);
        }
    }
}
