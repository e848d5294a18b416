/*
 * Maps stderr text from the time series diagnostics script to messages that name the test that
 * failed, and falls back to the base handler for anything else. Phrases are checked in a fixed
 * order. The first match throws a plain Exception whose inner exception holds the raw stderr text.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using System.IO;

namespace Selmerel.Transfer.Dataflow
{
    public class TimeSeriesDiagnosticsRExecutor : RExecuterBase
    {
        public override void ErrorHandler(string errorStr, RArgumentsBase args)
        {
            // The cast runs before any check, so every call needs TimeSeriesDiagnosticsRArguments;
            // other types throw InvalidCastException.
            var tsdArgs = (TimeSeriesDiagnosticsRArguments)args;

            var arg = string.Empty;
            // These two phrases each map straight to one test: aliased coefficients to Granger
            // causality, and regression singularities to Phillips-Perron. Both are reported with
            // the aliased-coefficients message.
            if (errorStr.Contains("aliased coefficients"))
            {
                arg = EnumProcessor.GetDescription(typeof(TimeSeriesDiagnosticsTestType), TimeSeriesDiagnosticsTestType.GrangerCausalityTest);
                throw new System.Exception(string.Format(Messages.DataTestingAliasedCoefficientsWithTest.Text, arg), new System.Exception(errorStr));
            }

            if (errorStr.Contains("Singularities in regression"))
            {
                arg = EnumProcessor.GetDescription(typeof(TimeSeriesDiagnosticsTestType), TimeSeriesDiagnosticsTestType.PhillipsPerronTest);
                throw new System.Exception(string.Format(Messages.DataTestingAliasedCoefficientsWithTest.Text, arg), new System.Exception(errorStr));
            }

            if (errorStr.Contains("wrong embedding dimension"))
            {
                arg = EnumProcessor.GetDescription(typeof(TimeSeriesDiagnosticsTestType), TimeSeriesDiagnosticsTestType.AugmentedDickeyFullerTest);
                throw new System.Exception(string.Format(Messages.TimeSeriesDiagnosticsDataNotSuitable.Text, arg), new System.Exception(errorStr));
            }

            if (errorStr.Contains("subscript out of bounds") || errorStr.Contains("wrong embedding dimension"))
            {
                // Blames the first requested test whose result file is missing, checking Augmented
                // Dickey-Fuller before Granger causality; if neither qualifies, the message is
                // formatted with an empty test name.
                if (tsdArgs.PerformAugmentedDickeyFullerTest && !File.Exists(tsdArgs.AugmentedDickyFullerTestFilePath))
                    arg = EnumProcessor.GetDescription(typeof(TimeSeriesDiagnosticsTestType), TimeSeriesDiagnosticsTestType.AugmentedDickeyFullerTest);
                else if (tsdArgs.PerformGrangerCausalityTest && !File.Exists(tsdArgs.GrangerCausalityTestFilePath))
                    arg = EnumProcessor.GetDescription(typeof(TimeSeriesDiagnosticsTestType), TimeSeriesDiagnosticsTestType.GrangerCausalityTest);  

                throw new System.Exception(string.Format(Messages.TimeSeriesDiagnosticsDataNotSuitable.Text, arg), new System.Exception(errorStr));
            }
            if (errorStr.Contains("contrasts"))
            {
                // Uses the same rule for "contrasts" errors, with Durbin-Watson checked before
                // Chow.
                if (tsdArgs.PerformDurbinWatsonTest && !File.Exists(tsdArgs.DurbinWatsonTestFilePath))
                    arg = EnumProcessor.GetDescription(typeof(TimeSeriesDiagnosticsTestType), TimeSeriesDiagnosticsTestType.DurbinWatsonTest);
                else if (tsdArgs.PerformChowTest && !File.Exists(tsdArgs.ChowTestFilePath))
                    arg = EnumProcessor.GetDescription(typeof(TimeSeriesDiagnosticsTestType), TimeSeriesDiagnosticsTestType.ChowTest);

                throw new System.Exception(string.Format(Messages.TimeSeriesDiagnosticsDataNotSuitable.Text, arg), new System.Exception(errorStr));
            }

            base.ErrorHandler(errorStr, args);
        }
    }
}
