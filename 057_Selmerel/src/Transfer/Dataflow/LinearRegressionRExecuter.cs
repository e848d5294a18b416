/*
 * Turns R error output from a linear regression run into localized CPException messages.
 * ErrorHandler tests the raw error text against known phrases in a fixed order and throws on the
 * first match. The message is formatted with the model's name, and the raw text is wrapped as an
 * RScriptException inner exception. Text that matches none of the phrases goes to the base
 * ErrorHandler. The checks are plain substring tests, so when the text contains several phrases,
 * the earliest check wins.
 */
using System;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Dataflow;

public class LinearRegressionRExecuter : RExecuterBase
{
	/// <summary>
	/// With no model given, LRModel is only usable once AnalyticsModel holds a
	/// DataflowItemDataLinearRegression.
	/// </summary>
	public LinearRegressionRExecuter()
	{
	}

	public LinearRegressionRExecuter(DataflowItemDataLinearRegression AnalyticsModel) : base((DataflowItemDataAnalytics)(object)AnalyticsModel)
	{
	}

	/// <summary>
	/// The cast throws InvalidCastException if AnalyticsModel is another analytics type.
	/// </summary>
	private DataflowItemDataLinearRegression LRModel => (DataflowItemDataLinearRegression)(object)AnalyticsModel;

	public override void ErrorHandler(string errorStr, RArgumentsBase args)
	{
		// R reports factors with fewer than two levels using a message about contrasts, which is
		// why this maps to the single-value message.
		if (errorStr.Contains("contrasts"))
		{
			throw new CPException(string.Format(Messages.LinearRegressionIndepentWithSingleValue.Text, LRModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("NA/NaN/Inf"))
		{
			throw new CPException(string.Format(Messages.LinearRegressionInvalidParameters.Text, LRModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("Singularity Detected"))
		{
			// The extracted singularity detail is joined to the template before string.Format
			// runs, so it is parsed as part of the template, with {0} receiving the model name.
			throw new CPException(string.Format(Messages.LinearRegressionSingularMatrix.Text + ExtractSingularityError(errorStr), LRModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("cannot allocate vector of size"))
		{
			throw new CPException(string.Format(Messages.LinearRegressionTooManyCategories.Text, LRModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("Permission denied"))
		{
			// args must be LinearRegressionRArguments; its save path fills the second placeholder.
			throw new CPException(string.Format(Messages.ModelSavePermissionDenied.Text, LRModel.Name, ((LinearRegressionRArguments)(object)args).SaveModelFilePath), new RScriptException(errorStr));
		}
		if (errorStr.Contains("could not allocate memory"))
		{
			throw new CPException(string.Format(Messages.LinearRegressionMemoryLimitReached.Text, LRModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("'form' must have a covariate"))
		{
			throw new CPException(string.Format(Messages.LinearRegressionCovariateRequired.Text, LRModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("iteration limit reached without convergence"))
		{
			throw new CPException(string.Format(Messages.LinearRegressionNonConvergence.Text, LRModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("iterations reached without convergence"))
		{
			throw new CPException(string.Format(Messages.LinearRegressionNonConvergence2.Text, LRModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("false convergence"))
		{
			throw new CPException(string.Format(Messages.LinearRegressionFalseConvergence.Text, LRModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("subscript out of bounds"))
		{
			throw new CPException(string.Format(Messages.LinearRegressionBoundError.Text, LRModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("has new levels"))
		{
			throw new CPException(string.Format(Messages.LinearRegressionNewLevels.Text, LRModel.Name), new RScriptException(errorStr));
		}
		// This reaches the same singular-matrix message as the earlier check, but without the
		// extra detail.
		if (errorStr.Contains("fit is singular"))
		{
			throw new CPException(string.Format(Messages.LinearRegressionSingularMatrix.Text, LRModel.Name), new RScriptException(errorStr));
		}
		// This phrase is broad, so it is tested only after the more specific phrases above.
		if (errorStr.Contains("missing values"))
		{
			throw new CPException(string.Format(Messages.LinearRegressionMissingData.Text, LRModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("y is constant"))
		{
			throw new CPException(string.Format(Messages.LinearRegressionYConstant.Text, LRModel.Name), new RScriptException(errorStr));
		}
		// This and the next check both lead to the no-data message.
		if (errorStr.Contains("(non-NA) cases"))
		{
			throw new CPException(string.Format(Messages.LinearRegressionNoData.Text, LRModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("No Data Available"))
		{
			throw new CPException(string.Format(Messages.LinearRegressionNoData.Text, LRModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("invalid 'times' argument"))
		{
			throw new CPException(string.Format(Messages.PLSFeatureMatrixUndefined.Text, LRModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("Insufficient number of observations"))
		{
			throw new CPException(string.Format(Messages.InsufficientDataPoints.Text, LRModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("non-numeric argument to binary operator"))
		{
			throw new CPException(string.Format(Messages.NonNumericDataFound.Text, LRModel.Name), new RScriptException(errorStr));
		}
		// Only text that matched no phrase above reaches the base handler.
		base.ErrorHandler(errorStr, args);
	}
}
