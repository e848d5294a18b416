/*
 * Turns the predict item's settings into arguments for the PredictWithModel.R script.
 * CreateArguments copies the options, base.CreateArguments then copies the script to a temp file,
 * and ToString renders the command line.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class PredictRArguments : RArgumentsBase
{
    public string coefFilePath;
    public bool calculateConfidenceInterval;

    public int ConfidenceInterval;

    public string DestinationFilePath;
    public PredictionModelType ModelType;

    public string SaveModelFilePath;

    public bool UsePredictedProbabilities;

    public override string[] FilesToCheck => [DestinationFilePath];

    /// <summary>
    /// The cast requires the item data to be a DataflowItemDataPredict. RScriptResourceName has to
    /// be set before base.CreateArguments, because the base copies whichever script that field
    /// names.
    /// </summary>
    public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
    {
        var data =(DataflowItemDataPredict)itemdata;
        // For every other model type the flag is forced to false, so the script receives False
        // whatever the item data holds.
        UsePredictedProbabilities = data.ModelType == PredictionModelType.DecisionTree ? data.UsePredictedProbabilities : false;   //Only Used in PredictClassification.
        calculateConfidenceInterval = data.ModelType == PredictionModelType.LinearRegression ? data.calculateConfidenceInterval : false ;  //Only Used in PredictFunction.
        
        SaveModelFilePath = data.ModelFilePath.Path;
        ConfidenceInterval = data.confidenceInterval;
        ModelType = data.ModelType;
        RScriptResourceName = "PredictWithModel.R";

        base.CreateArguments(itemdata);
    }

    /// <summary>
    /// Produces the script path followed by one quoted, comma-separated list of 'Name'= value
    /// pairs. Bools appear as True or False and ModelType appears by its enum name.
    /// </summary>
    public override string ToString()
    {
        return $"{RScriptPath}" + " \"" +
               $"'SourceFilePath'= {SourceFilePath}," +
               $"'DestinationFilePath'= {DestinationFilePath}," +
               $"'coefFilePath'= {coefFilePath}," +
               $"'UsePredictedProbabilities'= {UsePredictedProbabilities}," +
               $"'ConfidenceInterval'= {ConfidenceInterval}," +
               $"'calculateConfidenceInterval'= {calculateConfidenceInterval}," +
               $"'SaveModelFilePath'= {SaveModelFilePath}," +
               $"'ModelType' = {ModelType}" +
               "\"";
    }
}
