/*
 * Carries the command-line arguments for the prediction Python script, which loads a saved model
 * and writes predictions to DestinationFilePath. The base error handler checks FilesToCheck after
 * the run, so a missing destination file is treated as a failed script.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    using Core;
    using RulesEngine;

    public class PredictPyArguments : PyArgumentsBase
    {
        public string DestinationFilePath;
        public PredictionModelType ModelType;
        public string SaveModelFilePath;

        public override string[] FilesToCheck => new[] { DestinationFilePath };

        /// <summary>
        /// The item data must be a DataflowItemDataPredict, or the cast throws. Model path, model
        /// type and script name are set before the base call.
        /// </summary>
        public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
        {
            var model = (DataflowItemDataPredict)itemdata;

            SaveModelFilePath = model.ModelFilePath.Path;
            ModelType = model.ModelType;
            PyScriptResourceName = "PredictDecisionTree.py";
            base.CreateArguments(itemdata);
        }

        /// <summary>
        /// ModelType is written as the enum name, without quotes.
        /// </summary>
        public override string ToString()
        {
            // Path values are quoted, so a path containing spaces stays a single command-line
            // token.
            return
                $"\"{PyScriptPath}\" " +
                $"-SourceFilePath \"{SourceFilePath}\" " +
                $"-DestinationFilePath \"{DestinationFilePath}\" " +
                $"-SaveModelFilePath \"{SaveModelFilePath}\" " +
                $"-ModelType {ModelType}";
        }
    }
}
