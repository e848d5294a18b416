/*
 * Describes the output schema of an AutoML dataflow step. AddOutbound attaches one referenced
 * object named Output to the given meta. Output holds a single Data child: a fixed model summary
 * followed by metric fields chosen by the item's algorithm type. The item data is read through a
 * cast property, so the builder must be created over an AutoML item.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class AutoMLMetaBuilder : MetaBuilderBase
{
    public AutoMLMetaBuilder(DataflowItemDataMultiGroupTransformation itemData) : base(itemData)
    {
    }

    /// <summary>
    /// Explicit cast, so reading this throws InvalidCastException if the builder was given any
    /// other item type.
    /// </summary>
    private DataflowItemDataAutoML AutoML => (DataflowItemDataAutoML)ItemData;

    /// <summary>
    /// Adds to and returns the same meta instance passed in, rather than building a new one.
    /// </summary>
    public override MetaObject AddOutbound(MetaObject meta)
    {
        var outbound = new MetaObject("Output");

        var summaryModel = new MetaObject("Data");
        summaryModel.AddElement("Model", DataType.String);
        summaryModel.AddElement("Problem Type", DataType.String);


        summaryModel.AddElement("DependentVariable", DataType.String);
        summaryModel.AddElement("Number Of Independent Variable", DataType.Integer);
        summaryModel.AddElement("Number Of Model Selected", DataType.Integer);
        summaryModel.AddElement("Number Of Observation", DataType.Integer);

        // Only Regression gets the error-based metrics, and every other algorithm type falls into
        // the classification branch below. Both branches end with Training Time and Searching
        // Time, so those two fields exist either way.
        if (AutoML.algorithmType == AutoMLAlgorithmType.Regression)
        {
            summaryModel.AddElement("R-Squared", DataType.Real);
            summaryModel.AddElement("MeanSquaredError", DataType.Real);
            summaryModel.AddElement("MeanAbsoluteError", DataType.Real);
            summaryModel.AddElement("RootMeanSquaredError", DataType.Real);
            summaryModel.AddElement("MedianAE", DataType.Real);
            summaryModel.AddElement("MaxError", DataType.Real);
            summaryModel.AddElement("ExplainedVariance", DataType.Real);
            summaryModel.AddElement("Adj_R_Squared", DataType.Real);
            summaryModel.AddElement("Training Time", DataType.Real);
            summaryModel.AddElement("Searching Time", DataType.Real);



        }
        else
        {
            summaryModel.AddElement("Accuracy", DataType.Real);
            summaryModel.AddElement("True Positive Rate", DataType.Real);
            summaryModel.AddElement("False Positive Rate", DataType.Real);
            summaryModel.AddElement("Precision", DataType.Real);
            summaryModel.AddElement("Error Rate", DataType.Real);
            summaryModel.AddElement("Kappa", DataType.Real);
            summaryModel.AddElement("MCC", DataType.Real);
            summaryModel.AddElement("Log Loss", DataType.Real);
            summaryModel.AddElement("AUC", DataType.Real);
            summaryModel.AddElement("F1", DataType.Real);
            summaryModel.AddElement("Training Time", DataType.Real);
            summaryModel.AddElement("Searching Time", DataType.Real);
        }

        outbound.Children.Add(summaryModel);
        meta.Referenced.Add(outbound);

        return meta;
    }
}
