/*
 * Maps error text from the correlation R script to localized CPException messages. The order of
 * the checks sets which message wins when several substrings could match. The null-treatment
 * setting and the chosen correlation method narrow some cases before the general ones. Text that
 * matches nothing goes to RExecuterBase.ErrorHandler.
 */
using System;


namespace Selmerel.Transfer.Dataflow
{
    using Selmerel.Core;
    using Selmerel.Localization;

    public class CorrelationAnalysisRExecuter : RExecuterBase
    {
        public CorrelationAnalysisRExecuter(DataflowItemDataCorrelationAnalysis AnalyticsModel)
            : base(AnalyticsModel)
        {
        }

        private DataflowItemDataCorrelationAnalysis CorrelationModel => (DataflowItemDataCorrelationAnalysis)AnalyticsModel;

        public override void ErrorHandler(string errorStr, RArgumentsBase args)
        {


            // Under Interpolate, the missing-value errors get a message about an interpolated
            // column being null. This must come before the next check, which catches the same text
            // for every other null treatment and gives the rank-assignment message.
            if (CorrelationModel.TreatmentOfNull == TreatmentOfNull.Interpolate)
            {
                if (errorStr.Contains("missing observations")
                    || errorStr.Contains("missing value where TRUE/FALSE needed"))
                    throw new CPException(
                        string.Format(Localizable.Messages.TreatmentOfNullInterpolateColumnIsNull.Text,
                            CorrelationModel.Name),
                        new RScriptException(errorStr));

            }

            if (errorStr.Contains("missing observations")
                || errorStr.Contains("missing value where TRUE/FALSE needed"))
                throw new CPException(
                    string.Format(Localizable.Messages.AssignRanksToDefaultValues.Text, CorrelationModel.Name),
                    new RScriptException(errorStr));

            // An R error saying no complete pairs or cases exist means no listwise-complete row
            // remains once nulls are dropped.
            if (errorStr.Contains("no complete element pairs") ||
                    errorStr.Contains("no non-missing cases"))
            {
                throw new CPException(string.Format(Localizable.Messages.TreatmentOfNullValuesCannotFindACompleteListwiseCase.Text, CorrelationModel.Name),
                                               new RScriptException(errorStr));
            }

            // The `is ... or ...` pattern applies only to MethodType, so this reads as: the text
            // contains "must be numeric" and the method is Spearman or Kendall. In that case the
            // user is told that numeric or logical data is accepted. Any other method falls to the
            // stricter numeric-only message on the next check.
            if (errorStr.Contains("must be numeric") && CorrelationModel.MethodType is MethodType.SpearmansRankCorrelationCoeffcient or MethodType.KendallTauCoefficient)
                throw new CPException(
                    string.Format(Localizable.Messages.DataNumericOrLogical.Text, CorrelationModel.Name),
                    new RScriptException(errorStr));

            if (errorStr.Contains("must be numeric"))
                throw new CPException(
                    string.Format(Localizable.Messages.ThisTypeMustOnlyHaveNumericValues.Text, CorrelationModel.Name),
                    new RScriptException(errorStr));

            if (errorStr.Contains("'x' is empty"))
                throw new CPException(
                    string.Format(Localizable.Messages.ThisDataHasOnlyNull.Text, CorrelationModel.Name),
                    new RScriptException(errorStr));

            if (errorStr.Contains("cannot handle 'pairwise.complete.obs'"))
                throw new CPException(
                    string.Format(Localizable.Messages.PairwiseNotApplicableForCovariance.Text, CorrelationModel.Name),
                    new RScriptException(errorStr));

            if (errorStr.Contains("fewer than 2 variables."))
                throw new CPException(
                    string.Format(Localizable.Messages.MoreThanOneFieldShouldBeMapped.Text, CorrelationModel.Name),
                    new RScriptException(errorStr));

            // This gives the same message as the Spearman/Kendall case above, but it matches R's
            // stopifnot-style wording whatever the method is.
            if (errorStr.Contains("is.numeric(x) || is.logical(x) is not TRUE"))
                throw new CPException(
                    string.Format(Localizable.Messages.DataNumericOrLogical.Text, CorrelationModel.Name),
                    new RScriptException(errorStr));

            if (errorStr.Contains("system is computationally singular"))
                throw new CPException(
                    string.Format(Localizable.Messages.SystemComputationallySingular.Text, CorrelationModel.Name),
                    new RScriptException(errorStr));

            if (errorStr.Contains("Insufficient number of observations"))
                throw new CPException(
                    string.Format(Localizable.Messages.InsufficientDataPointsCorrelation.Text, CorrelationModel.Name),
                    new RScriptException(errorStr));

            // Errors raised by the script's own field check carry their own message, which
            // ParseErrorString extracts and throws. They never reach the base handler.
            if (errorStr.Contains("contains only one value across the data"))
                ParseErrorString(errorStr);
            
            base.ErrorHandler(errorStr, args);
        }
        
        private void ParseErrorString(string errorStr)
        {
            // Everything after the FieldValueCheck marker, up to the first "Execution", becomes
            // the format string, with the model name as {0}. For example, "Error in
            // FieldValueCheck(SourceData) : Field X in {0} contains only one value across the data
            // Execution..." gives " Field X in <model name> contains only one value across the
            // data ".
            var exceptionArray = errorStr.Split("Error in FieldValueCheck(SourceData) :", StringSplitOptions.None);
            var exceptionMsg = exceptionArray[1].Substring(0, exceptionArray[1].IndexOf("Execution"));

            throw new CPException(string.Format(exceptionMsg, CorrelationModel.Name), new RScriptException(errorStr));
        }



    }

}
