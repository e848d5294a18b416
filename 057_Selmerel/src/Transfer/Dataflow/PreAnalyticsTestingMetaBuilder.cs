/*
 * Describes the fixed output of a pre-analytics testing item: one Output object, referenced by the
 * meta, that holds five result tables as children. No item setting is read, so every item gets the
 * same layout. The tables are normality, Breusch Pagan, variance inflation factor, outlier
 * detection and Anderson-Darling, in that order.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class PreAnalyticsTestingMetaBuilder(DataflowItemDataMultiGroupTransformation itemData)
    : MetaBuilderBase(itemData)
{
    private DataflowItemDataPreAnalyticsTesting PreAnalyticsModel =>
        (DataflowItemDataPreAnalyticsTesting)ItemData;

    public override MetaObject AddOutbound(MetaObject meta)
    {
        // Children keep the order of these calls, which differs from the order in which the
        // builder methods are declared below.
        var output = new MetaObject("Output");
        output.Children.Add(AddNormalityMeta());
        output.Children.Add(AddBPMeta());
        output.Children.Add(AddVIFMeta());
        output.Children.Add(AddOutlierMeta());
        output.Children.Add(AddAndersonNormalityMeta());

        meta.Referenced.Add(output);
        return meta;
    }

    private MetaObject AddOutlierMeta()
    {
        var summary = new MetaObject("Outlier Detection by Random Forest");
        // Row is typed Real rather than Integer; each row pairs the observed value with its
        // predicted value, RMSE, score, threshold and replacement.
        summary.AddElement("Row", DataType.Real);
        summary.AddElement("Column", DataType.String);
        summary.AddElement("Observed", DataType.Real);
        summary.AddElement("Predicted", DataType.Real);
        summary.AddElement("RMSE", DataType.Real);
        summary.AddElement("Score", DataType.Real);
        summary.AddElement("Threshold", DataType.Real);
        summary.AddElement("Replacement", DataType.Real);

        return summary;
    }

    private MetaObject AddVIFMeta()
    {
        var summary = new MetaObject("Variance Inflation Factor Test");
        summary.AddElement("Column", DataType.String);
        summary.AddElement("X", DataType.Real);

        return summary;
    }

    private MetaObject AddBPMeta()
    {
        var summary = new MetaObject("Studentized Breusch Pagan Test for Heteroscedasticity");
        // This table has no Column element, unlike the other four.
        summary.AddElement("Breusch Pagan Value", DataType.Real);
        summary.AddElement("Degrees of Freedom", DataType.Integer);
        summary.AddElement("P-Values", DataType.Real);

        return summary;
    }

    private MetaObject AddNormalityMeta()
    {
        var summary = new MetaObject("Normality_Test");
        summary.AddElement("Column", DataType.String);
        summary.AddElement("Skewness", DataType.Real);
        summary.AddElement("Kurtosis", DataType.Real);
        return summary;
    }

    private MetaObject AddAndersonNormalityMeta()
    {
        var summary = new MetaObject("Anderson_Darling_Normality_Test");
        summary.AddElement("Column", DataType.String);
        summary.AddElement("Anderson-Darling Statistic", DataType.Real);
        summary.AddElement("P-Values", DataType.Real);
        // The last element is typed Integer, not as a string or boolean.
        summary.AddElement("Follows Normal Distribution", DataType.Integer);
        return summary;
    }
}
