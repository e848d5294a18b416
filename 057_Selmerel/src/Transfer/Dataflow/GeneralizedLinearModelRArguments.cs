/*
 * Gathers a generalized linear model item's settings for GeneralizedLinearModel.R. CreateArguments
 * converts the link, family and pseudo R-squared enums to the strings the script expects, and
 * keeps the enum descriptions separately. It also reads the save-model options, the response
 * index, the categorical variables and the train split percentage, then calls the base
 * CreateArguments. ToString emits every field, including path fields this class does not assign,
 * as 'Name'= value pairs in one double-quoted argument. FilesToCheck names the destination and
 * summary files.
 */
using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class GeneralizedLinearModelRArguments : RArgumentsBase
{
	public string _FamilyParameter;

	public string ANOVAResidualFilePath;

	public string BestFitFilePathTest;

	public string BestFitFilePathTrain;

	public string CategoryVariablesList;

	public string Coefficients;

	public string NoOfCoefficients;

	public string DestinationFilePath;

	/// <summary>
	/// EnumFamilyParameter and EnumLinkParameter hold the enum descriptions. ToString does not send
	/// them, so they are separate from the R strings in _FamilyParameter and LinkParameter.
	/// </summary>
	public string EnumFamilyParameter;

	public string EnumLinkParameter;

	public int HasCategorical;

	public string LinkParameter;

	public string psuedoRSqType;

	public string RDSModelTempFilePath;

	public string SaveModel;

	public string SaveModelFilePath;

	public string ScatterPlotFilePathTest;

	public string ScatterPlotFilePathTrain;

	public int SplitPercent;

	public string SummaryFilePath;

	public string TestFilePath;

	public string TestFilePath1;

	public string TestFilePath2;

	public string TestTrainAnalysis;

	public string TrainMeasures;

	public string VisualizationFilePath;

	public string VisualizationFilePath1;

	public int YIndex;

	public override string[] FilesToCheck => new string[2] { DestinationFilePath, SummaryFilePath };

	public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
	{
		DataflowItemDataGeneralizedLinearModel dataflowItemDataGeneralizedLinearModel = (DataflowItemDataGeneralizedLinearModel)(object)itemdata;
		psuedoRSqType = GetPsuedoRSqType(dataflowItemDataGeneralizedLinearModel.PsuedoRSqType);
		LinkParameter = GetLinkParameterString(dataflowItemDataGeneralizedLinearModel.ModelParam);
		_FamilyParameter = GetFamilyParameterString(dataflowItemDataGeneralizedLinearModel.FamilyParam);
		EnumLinkParameter = EnumProcessor.GetDescription<ModelParameter>(dataflowItemDataGeneralizedLinearModel.ModelParam);
		EnumFamilyParameter = EnumProcessor.GetDescription<FamilyParameter>(dataflowItemDataGeneralizedLinearModel.FamilyParam);
		// Holds .NET boolean text, "True" or "False", not R's TRUE/FALSE.
		SaveModel = dataflowItemDataGeneralizedLinearModel.SaveModelCheckBox.ToString();
		YIndex = GetYIndex(dataflowItemDataGeneralizedLinearModel);
		SaveModelFilePath = dataflowItemDataGeneralizedLinearModel.SaveModelPath.Path;
		// Names are joined with "|"; for example Region and Type give "Region|Type".
		// HasCategorical is 1 only when the joined text is non-empty, so an empty list gives 0.
		CategoryVariablesList = string.Join("|", dataflowItemDataGeneralizedLinearModel.GetCategoricalVariables());
		HasCategorical = ((CategoryVariablesList.Length != 0) ? 1 : 0);
		SplitPercent = dataflowItemDataGeneralizedLinearModel.SplitPercentage;
		RScriptResourceName = "GeneralizedLinearModel.R";
		base.CreateArguments(dataflowItemDataGeneralizedLinearModel);
	}

	public override string ToString()
	{
		return string.Concat(RScriptPath + " \"" + $"'SourceFilePath'= {SourceFilePath}," + $"'DestinationFilePath'= {DestinationFilePath}," + $"'SummaryFilePath'= {SummaryFilePath}," + $"'TestFilePath'= {TestFilePath}," + $"'TestFilePath1'= {TestFilePath1}," + $"'TestFilePath2'= {TestFilePath2}," + $"'TestTrainAnalysis'= {TestTrainAnalysis}," + $"'TrainMeasures'= {TrainMeasures}," + $"'VisualizationFilePath'= {VisualizationFilePath}," + $"'VisualizationFilePath1'= {VisualizationFilePath1}," + $"'ANOVAResidualFilePath'= {ANOVAResidualFilePath}," + $"'Coefficients'= {Coefficients}," + $"'NoOfCoefficients'= {NoOfCoefficients}," + $"'LinkParameter'= {LinkParameter}," + $"'FamilyParameter'= {_FamilyParameter}," + $"'PsuedoRSqType'= {psuedoRSqType}," + $"'HasCategorical'= {HasCategorical}," + $"'CategoryVariablesList'= {CategoryVariablesList}," + $"'SaveModel'= {SaveModel}," + $"'SaveModelFilePath'= {SaveModelFilePath}," + $"'RDSModelTempFilePath'= {RDSModelTempFilePath}," + $"'Yindex'= {YIndex}," + $"'SplitPercent'= {SplitPercent}," + $"'ScatterPlotFilePathTrain'= {ScatterPlotFilePathTrain}," + $"'ScatterPlotFilePathTest'= {ScatterPlotFilePathTest}," + $"'BestFitFilePathTest'= {BestFitFilePathTest}," + $"'BestFitFilePathTrain'= {BestFitFilePathTrain}", "\"");
	}

	public string GetPsuedoRSqType(PsuedoRSq PsuedoRSqType)
	{
		// An unlisted value falls back to "Nagelkerke", the same as Nagelkerke itself.
		return PsuedoRSqType switch
		{
			PsuedoRSq.McFadden => "McFadden", 
			PsuedoRSq.CoxAndSnell => "CoxAndSnell", 
			PsuedoRSq.Nagelkerke => "Nagelkerke", 
			_ => "Nagelkerke", 
		};
	}

	public string GetLinkParameterString(ModelParameter linkparameter)
	{
		// InverseSquare maps to the text "1/mu^2", which is how R names that link. An unlisted
		// value falls back to "logit".
		return linkparameter switch
		{
			ModelParameter.Logit => "logit", 
			ModelParameter.Probit => "probit", 
			ModelParameter.Identity => "identity", 
			ModelParameter.Log => "log", 
			ModelParameter.Inverse => "inverse", 
			ModelParameter.InverseSquare => "1/mu^2", 
			ModelParameter.SquareRoot => "sqrt", 
			ModelParameter.CLogLog => "cloglog", 
			_ => "logit", 
		};
	}

	public static string GetFamilyParameterString(FamilyParameter familyparameter)
	{
		// An unlisted family falls back to "binomial".
		return familyparameter switch
		{
			FamilyParameter.Binomial => "binomial", 
			FamilyParameter.Gaussian => "gaussian", 
			FamilyParameter.Poisson => "poisson", 
			FamilyParameter.Gamma => "gamma", 
			_ => "binomial", 
		};
	}
}
