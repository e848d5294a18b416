/*
 * Maps R errors from a pre-analytics testing run to localized CPException messages. Substrings are
 * checked in order and the first match is thrown, carrying the model name and wrapping the raw R
 * text in an RScriptException. Text that matches none of them goes to the base ErrorHandler.
 */
using System;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Dataflow;

public class PreAnalyticsTestingRExecuter : RExecuterBase
{
	public PreAnalyticsTestingRExecuter()
	{
	}

	public PreAnalyticsTestingRExecuter(DataflowItemDataPreAnalyticsTesting AnalyticsModel) : base((DataflowItemDataAnalytics)(object)AnalyticsModel)
	{
	}

	/// <summary>
	/// The cast throws InvalidCastException if AnalyticsModel is another item type.
	/// </summary>
	private DataflowItemDataPreAnalyticsTesting PAModel => (DataflowItemDataPreAnalyticsTesting)(object)AnalyticsModel;

	public override void ErrorHandler(string errorStr, RArgumentsBase args)
	{
		if (errorStr.Contains("aliased coefficients"))
		{
			throw new CPException(string.Format(Messages.PreAnalyticsTestingAliasedCoefficients.Text, PAModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("There are only 1 column"))
		{
			throw new CPException(string.Format(Messages.PreAnalyticsTestingOnlyOneColumn.Text, PAModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("model contains fewer than 2 terms"))
		{
			throw new CPException(string.Format(Messages.PreAnalyticsTestingFewerThanTwoColumns.Text, PAModel.Name), new RScriptException(errorStr));
		}
		// R raises this text when a condition evaluates to NA, and here it is reported as an
		// invalid dependent variable.
		if (errorStr.Contains("missing value where TRUE/FALSE needed"))
		{
			throw new CPException(string.Format(Messages.PreAnalyticsTestingDependentVariableInvalid.Text, PAModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("Insufficient number of observations"))
		{
			throw new CPException(string.Format(Messages.InsufficientDataPoints.Text, PAModel.Name), new RScriptException(errorStr));
		}
		base.ErrorHandler(errorStr, args);
	}
}
