/*
 * Turns R errors from a prediction run into localized CPException messages. ErrorHandler checks
 * substrings in order and throws on the first match. Some branches pull a field name, a category
 * or the R error sentence out of the text and add it to the message. Text that matches none of
 * them goes to the base ErrorHandler.
 */
using System;
using System.Text.RegularExpressions;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Dataflow;

public class PredictRExecuter : RExecuterBase
{
	public PredictRExecuter()
	{
	}

	public PredictRExecuter(DataflowItemDataPredict AnalyticsModel) : base((DataflowItemDataAnalytics)(object)AnalyticsModel)
	{
	}

	private DataflowItemDataPredict PredictModel => (DataflowItemDataPredict)(object)AnalyticsModel;

	public override void ErrorHandler(string errorStr, RArgumentsBase args)
	{
		if (errorStr.Contains("' not found"))
		{
			// Takes the text between R's eval prefix and " not found". For example, "Error in
			// eval(predvars, data, env) : object 'Age' not found" yields "'Age'". Text that lacks
			// that prefix splits into one piece, so [1] throws IndexOutOfRangeException instead of
			// a CPException.
			string text = errorStr.Split(new string[] { "Error in eval(predvars, data, env) : object " }, StringSplitOptions.None)[1].Split(new string[] { " not found" }, StringSplitOptions.RemoveEmptyEntries)[0];
			throw new CPException(string.Format(Messages.PredictiveInputFieldMissing.Text + text, PredictModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("Error in readRDS(ModelFile)"))
		{
			throw new CPException(string.Format(Messages.CorruptedRDSFile.Text, PredictModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("No such file or directory"))
		{
			// args must be PredictRArguments; its save path fills the second placeholder.
			throw new CPException(string.Format(Messages.InvalidModelPath.Text, PredictModel.Name, ((PredictRArguments)(object)args).SaveModelFilePath), new RScriptException(errorStr));
		}
		if (errorStr.Contains("Error in `[.data.frame`(testData, , catVar) : undefined columns selected"))
		{
			throw new CPException(string.Format(Messages.StrCatMissing.Text, PredictModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("contrasts"))
		{
			throw new CPException(string.Format(Messages.LinearRegressionIndepentWithSingleValue.Text, PredictModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("Missing Feature in Test Data:") || errorStr.Contains("Additional Feature found in Test Data:"))
		{
			// Keeps the text after the first "Error:" and before "Execution halted", and prefixes
			// it with the model name and a colon.
			string text2 = errorStr.Split(new string[] { "Error:" }, StringSplitOptions.None)[1].Split(new string[] { "Execution halted" }, StringSplitOptions.RemoveEmptyEntries)[0];
			throw new CPException(PredictModel.Name + ":" + text2 + Messages.NotSameFeatureInLayoutandModelPath.Text, new RScriptException(errorStr));
		}
		if (errorStr.Contains("non-conformable arguments"))
		{
			throw new CPException(string.Format(Messages.NonComfortableColumns.Text, PredictModel.Name), new RScriptException(errorStr));
		}
		if (errorStr.Contains("has new level"))
		{
			// Captures the text between "factor" and "has new level". For example, "factor Region
			// has new levels West" gives "Region" after Trim. The phrase also matches "has new
			// levels".
			Regex regex = new Regex("(?<=factor)(.*)(?=has new level)");
			string text3 = regex.Match(errorStr).ToString().Trim();
			throw new CPException(string.Format(Messages.NewCategoriesInTestData.Text, PredictModel.Name, text3), new RScriptException(errorStr));
		}
		if (errorStr.Contains("number of variables in newx"))
		{
			throw new CPException(string.Format(Messages.NewCategoriesInTestDataPLS.Text, PredictModel.Name), new RScriptException(errorStr));
		}
		base.ErrorHandler(errorStr, args);
	}
}
