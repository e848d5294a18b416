using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Builds the AutoML output: a single Data table with common summary columns, followed by metric
/// columns that depend on the algorithm type.
/// </summary>
internal class AutoMLMetaBuilder : MetaBuilderBase
{
    public AutoMLMetaBuilder(DataflowItemDataMultiGroupTransformation itemData) : base(itemData)
    {
    }

    private DataflowItemDataAutoML AutoML => (DataflowItemDataAutoML)ItemData;

    public override MetaObject AddOutbound(MetaObject meta)
    {
        var outbound = new MetaObject("Output");

        var summaryModel = new MetaObject("Data");
        summaryModel.AddElement("Model", DataType.String);
        summaryModel.AddElement("Problem Type", DataType.String);


        summaryModel.AddElement("DependentVariable", DataType.String);
        summaryModel.AddElement("Number Of Independent Variable", DataType.Int32);
        summaryModel.AddElement("Number Of Model Selected", DataType.Int32);
        summaryModel.AddElement("Number Of Observation", DataType.Int32);

        // Regression gets error and variance metrics. Any other algorithm type is treated as
        // classification.
        if (AutoML.algorithmType == AutoMLAlgorithmType.Regression)
        {
            summaryModel.AddElement("R-Squared", DataType.Double);
            summaryModel.AddElement("MeanSquaredError", DataType.Double);
            summaryModel.AddElement("MeanAbsoluteError", DataType.Double);
            summaryModel.AddElement("RootMeanSquaredError", DataType.Double);
            summaryModel.AddElement("MedianAE", DataType.Double);
            summaryModel.AddElement("MaxError", DataType.Double);
            summaryModel.AddElement("ExplainedVariance", DataType.Double);
            summaryModel.AddElement("Adj_R_Squared", DataType.Double);
            summaryModel.AddElement("Training Time", DataType.Double);
            summaryModel.AddElement("Searching Time", DataType.Double);



        }
        else
        {
            summaryModel.AddElement("Accuracy", DataType.Double);
            summaryModel.AddElement("True Positive Rate", DataType.Double);
            summaryModel.AddElement("False Positive Rate", DataType.Double);
            summaryModel.AddElement("Precision", DataType.Double);
            summaryModel.AddElement("Error Rate", DataType.Double);
            summaryModel.AddElement("Kappa", DataType.Double);
            summaryModel.AddElement("MCC", DataType.Double);
            summaryModel.AddElement("Log Loss", DataType.Double);
            summaryModel.AddElement("AUC", DataType.Double);
            summaryModel.AddElement("F1", DataType.Double);
            summaryModel.AddElement("Training Time", DataType.Double);
            summaryModel.AddElement("Searching Time", DataType.Double);
        }

        outbound.Children.Add(summaryModel);
        meta.Referenced.Add(outbound);

        return meta;
    }
}
