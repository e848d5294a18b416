/*
 * Prepares the argument values for a linear regression R run. CreateArguments copies the item's
 * categorical variables, save-model settings, covariate, enum choices, tuning parameter, alpha and
 * checkbox flags. It takes the script name from the item's GetEstimationRScript, so the script
 * varies with the item's settings rather than being fixed. ToString writes the values as 'Name'=
 * value pairs in one double-quoted argument after the script path. FilesToCheck names the
 * destination and summary files.
 */
using System;
using System.Globalization;
using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class LinearRegressionRArguments : RArgumentsBase
{
	public double Alpha;

	public string ANOVAResidualFilePath;

	public string ANOVAResidualErrorFilePath;

	public string BestFitFilePathTest;

	public string BestFitFilePathTrain;

	public string CategoryVariablesList;

	public string Coefficients;

	public string Covariate;

	public string NoOfCoefficients;

	public string DestinationFilePath;

	public string FittedAndResidualValuesCheckBox;

	public int HasCategorical;

	public string MethodValue;

	public string RDSModelFilePath;

	/// <summary>
	/// Kept as a bool, so ToString writes it as "True" or "False".
	/// </summary>
	public bool SaveModel;

	public string SaveModelFilePath;

	public string ScatterPlotFilePathTest;

	public string ScatterPlotFilePathTrain;

	public string Shrinkage;

	public int SplitPercent;

	public string SummaryFilePath;

	public string SuppressInterceptCheckBox;

	public string TestDiagnosticsCheckBox;

	public string TestFilePath;

	public string TuningParam;

	public string ValuesFilePath;

	public string WeightValue;

	public int YIndex;

	public override string[] FilesToCheck => new string[2] { DestinationFilePath, SummaryFilePath };

	public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
	{
		DataflowItemDataLinearRegression dataflowItemDataLinearRegression = (DataflowItemDataLinearRegression)(object)itemdata;
		// Joined with "|", and HasCategorical becomes 1 only when the result is non-empty.
		// Example: Region and Type give "Region|Type" and 1.
		CategoryVariablesList = string.Join("|", dataflowItemDataLinearRegression.GetCategoricalVariables());
		HasCategorical = ((CategoryVariablesList.Length != 0) ? 1 : 0);
		SaveModel = dataflowItemDataLinearRegression.SaveModelCheckBox;
		YIndex = GetYIndex(dataflowItemDataLinearRegression);
		SaveModelFilePath = dataflowItemDataLinearRegression.SaveModelPath.Path;
		SplitPercent = dataflowItemDataLinearRegression.SplitPercentage;
		Covariate = dataflowItemDataLinearRegression.CovariateField;
		// Enum ToString yields the member name itself, so the script receives the enum identifiers
		// as written.
		MethodValue = dataflowItemDataLinearRegression.MethodType.ToString();
		WeightValue = dataflowItemDataLinearRegression.WeightType.ToString();
		Shrinkage = dataflowItemDataLinearRegression.ShrinkageType.ToString();
		TuningParam = dataflowItemDataLinearRegression.TuningParam;
		Alpha = Convert.ToDouble(dataflowItemDataLinearRegression.Alpha);
		// The three checkbox values become "True" or "False" text.
		TestDiagnosticsCheckBox = dataflowItemDataLinearRegression.TestDiagnosticsCheckBox.ToString();
		FittedAndResidualValuesCheckBox = dataflowItemDataLinearRegression.FittedAndResidualValuesCheckBox.ToString();
		SuppressInterceptCheckBox = dataflowItemDataLinearRegression.SuppressInterceptCheckBox.ToString();
		RScriptResourceName = dataflowItemDataLinearRegression.GetEstimationRScript();
		base.CreateArguments(dataflowItemDataLinearRegression);
	}

	public override string ToString()
	{
		// RDSModelFilePath is sent twice, under 'RDSModelFilePath' and 'RDSModelTempFilePath'.
		// Alpha uses InvariantCulture, so 0.5 is written "0.5" even where the culture's decimal
		// separator is a comma.
		return string.Concat(RScriptPath + " \"" + $"'SourceFilePath'= {SourceFilePath}," + $"'BestFitFilePathTrain'= {BestFitFilePathTrain}," + $"'ScatterPlotFilePathTrain'= {ScatterPlotFilePathTrain}," + $"'BestFitFilePathTest'= {BestFitFilePathTest}," + $"'ANOVAResidualFilePath'= {ANOVAResidualFilePath}," + $"'ANOVAResidualErrorFilePath'= {ANOVAResidualErrorFilePath}," + $"'Coefficients'= {Coefficients}," + $"'ScatterPlotFilePathTest'= {ScatterPlotFilePathTest}," + $"'DestinationFilePath'= {DestinationFilePath}," + $"'SummaryFilePath'= {SummaryFilePath}," + $"'RDSModelFilePath'= {RDSModelFilePath}," + $"'HasCategorical'= {HasCategorical}," + $"'CategoryVariablesList'= {CategoryVariablesList}," + $"'SaveModel'= {SaveModel}," + $"'SaveModelFilePath'= {SaveModelFilePath}," + $"'RDSModelTempFilePath'= {RDSModelFilePath}," + $"'TestFilePath'= {TestFilePath}," + $"'ValuesFilePath'= {ValuesFilePath}," + $"'YIndex'= {YIndex}," + $"'MethodValue'= {MethodValue}," + $"'WeightValue'= {WeightValue}," + $"'Covariate'= {Covariate}," + $"'NoOfCoefficients'= {NoOfCoefficients}," + $"'SplitPercent'= {SplitPercent}," + $"'Shrinkage'= {Shrinkage}," + $"'FittedAndResidualValuesCheckBox'= {FittedAndResidualValuesCheckBox}," + $"'TestDiagnosticsCheckBox'= {TestDiagnosticsCheckBox}," + $"'SuppressInterceptCheckBox'= {SuppressInterceptCheckBox}," + $"'Alpha'= {Alpha.ToString(CultureInfo.InvariantCulture)}," + $"'TuningParam'= {TuningParam}", "\"");
	}
}
