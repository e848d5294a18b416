/*
 * Maps error text from the generalized linear model R script to localized CPException messages.
 * Some messages use the family and link from the R arguments, the save path, or the model's
 * FamilyParam, not only the model name. Checks run in order and throw on the first match. Anything
 * left over goes to RExecuterBase.ErrorHandler.
 */
using System;

namespace Selmerel.Transfer.Dataflow
{
    using Selmerel.Core;
    using Selmerel.Localization;

    public class GeneralizedLinearModelRExecuter : RExecuterBase
    {


        /// <summary>
        /// No analytics model is passed to the base here. The branches below that read GLMModel
        /// cast AnalyticsModel, so they depend on the model-taking constructor.
        /// </summary>
        public GeneralizedLinearModelRExecuter()
        {

        }



        public GeneralizedLinearModelRExecuter(DataflowItemDataGeneralizedLinearModel AnalyticsModel)
            : base(AnalyticsModel)
        {
        }

        private DataflowItemDataGeneralizedLinearModel GLMModel => (DataflowItemDataGeneralizedLinearModel)AnalyticsModel;

        public override void ErrorHandler(string errorStr, RArgumentsBase args)
        {

            // args must be a GeneralizedLinearModelRArguments, or the cast throws
            // InvalidCastException. R could not find valid starting coefficients, so the message
            // names the family and link that were tried.
            if (errorStr.Contains("no valid set of coefficients has been found: please supply starting values")
                || errorStr.Contains("cannot find valid starting values: please specify some")
                || errorStr.Contains("please supply starting values"))
                throw new CPException(
                    string.Format(Localizable.Messages.NoStartingValues.Text,
                        ((GeneralizedLinearModelRArguments)args).EnumFamilyParameter,
                        ((GeneralizedLinearModelRArguments)args).EnumLinkParameter),
                    new RScriptException(errorStr));

            // The save path comes from the R arguments, so the message points at the file R could
            // not write.
            if (errorStr.Contains("Permission denied"))
                throw new CPException(
                    string.Format(Localizable.Messages.ModelSavePermissionDenied.Text,
                        GLMModel.Name,
                        ((GeneralizedLinearModelRArguments)args).SaveModelFilePath, new RScriptException(errorStr)));

            // Any mention of "contrasts" is read as an independent variable with a single value.
            // This broad match sits after the permission check, so a permission error that also
            // mentions contrasts still gets the permission message.
            if (errorStr.Contains("contrasts"))
                throw new CPException(
                    string.Format(
                        Localizable.Messages.LinearRegressionIndepentWithSingleValue.Text,
                        GLMModel.Name),
                    new Exception(errorStr));

            // NA/NaN/Inf during fitting is reported together with the chosen family, since an
            // unsuitable family for the data commonly causes it.
            if (errorStr.Contains("NA/NaN/Inf"))
                throw new CPException(
                    string.Format(Localizable.Messages.GeneralizedLinearModelInvalidParameters.Text,
                        GLMModel.Name, GLMModel.FamilyParam), new RScriptException(errorStr));

            // Memory allocation issue
            if (errorStr.Contains("cannot allocate vector of size"))
                throw new CPException(
                    Localizable.Messages.LinearRegressionTooManyCategories.Text,
                    new RScriptException(errorStr));

            // Each family has its own range for the dependent variable: 0 to 1 for binomial,
            // non-negative for Poisson, positive for Gamma and inverse Gaussian. The next checks
            // map each violation to its own message.
            if (errorStr.Contains("y values must be 0 <= y <= 1"))
                throw new CPException(
                    string.Format(
                        Localizable.Messages.DependentVariableShouldBeBinaryOrHaveValueBetweenZeroAndOne.Text,
                        GLMModel.Name), new RScriptException(errorStr));

            if (errorStr.Contains("negative values not allowed for the 'Poisson' family"))
                throw new CPException(
                    string.Format(Localizable.Messages.NegativeValuesNotAllowedForPoissonFamilyParameter.Text,
                        GLMModel.Name), new RScriptException(errorStr));

            if (errorStr.Contains("non-positive values not allowed for the 'Gamma' family"))
                throw new CPException(
                    string.Format(Localizable.Messages.DependentVariableMustHavePositiveValuesForGammaFamily.Text,
                        GLMModel.Name), new RScriptException(errorStr));

            if (errorStr.Contains("positive values only are allowed for the 'inverse.gaussian' family"))
                throw new CPException(
                    Localizable.Messages
                        .DependentVariableMustHavePositiveValuesForInverseGaussianFamily
                        .Text,
                    new RScriptException(errorStr));

            // Category levels in the data that the fitted model did not have.
            if (errorStr.Contains("has new levels"))
                throw new CPException(
                    string.Format(
                        Localizable.Messages.LinearRegressionNewLevels.Text,
                        GLMModel.Name),
                    new RScriptException(errorStr));

            if (errorStr.Contains("No Data Available"))
                throw new CPException(

                    string.Format(
                        Localizable.Messages.LinearRegressionNoData.Text,
                        GLMModel.Name),
                    new RScriptException(errorStr));

            // The detail from ExtractSingularityError is appended to the localized text before
            // string.Format runs. Any braces in that detail are therefore read as format items,
            // with the model name as {0}.
            if (errorStr.Contains("Singularity Detected"))
            {
                throw new CPException(
                    string.Format(
                        Localizable.Messages.LinearRegressionSingularMatrix.Text + ExtractSingularityError(errorStr),
                        GLMModel.Name),
                    new RScriptException(errorStr));
            }

            if (errorStr.Contains("invalid number of intervals"))
                throw new CPException(
                    string.Format(Localizable.Messages.InvalidIntervalsInTargetVariable.Text, GLMModel.Name),
                    new RScriptException(errorStr));

            // The dependent variable has fewer than two usable points, for example a single row or
            // only nulls.
            if (errorStr.Contains("y must have at least 2 data points"))
                throw new CPException(
                    string.Format(Localizable.Messages.DataHasOneOrNull.Text,
                        GLMModel.Name), new RScriptException(errorStr));

            if (errorStr.Contains("non-numeric argument to binary operator"))
                throw new CPException(
                    string.Format(Localizable.Messages.NonNumericDataFound.Text,
                        GLMModel.Name)
                    , new RScriptException(errorStr));

            if (errorStr.Contains("Insufficient number of observations"))
                throw new CPException(
                    string.Format(Localizable.Messages.InsufficientDataPoints.Text,
                        GLMModel.Name),
                    new RScriptException(errorStr));

            base.ErrorHandler(errorStr, args);
        }
    }
}
