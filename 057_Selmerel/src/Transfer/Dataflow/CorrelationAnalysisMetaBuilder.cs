/*
 * Builds the output schema of a correlation analysis step, with one child table per statistic.
 * Each table has a Variables column plus one column per field in the item's layout. The
 * correlation type decides which tables appear, and an HtmlText element closes the Output object,
 * which is then referenced from the given meta.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class CorrelationAnalysisMetaBuilder : MetaBuilderBase
{
    public CorrelationAnalysisMetaBuilder(DataflowItemDataMultiGroupTransformation itemData) : base(itemData)
    {
    }

    private DataflowItemDataCorrelationAnalysis CorrelationModel => (DataflowItemDataCorrelationAnalysis)ItemData;

    public override MetaObject AddOutbound(MetaObject meta)
    {
        // The layout meta is built into text and parsed back into a MetaObject whose elements name
        // the matrix columns.
        var text = MetaObjectBuilder.Build(CorrelationModel.Layout.Meta);
        var referencedX = new MetaObject(text, "Output");

        var outbound = new MetaObject("Output");

        // Covariance yields a Covariance table, and every other type yields a Correlation table
        // followed by extras. P-Values is added for the significance, partial and heterogenous
        // types, Statistics for partial, and Standard Errors for heterogenous. For example,
        // PartialCorrelation gives Correlation, P-Values and Statistics in that order.
        if (CorrelationModel.CorrelationType == CorrelationType.Covariance)
        {
            outbound = GetChildrenOutbounds(outbound, referencedX, DataType.Real, "Covariance");
        }
        else
        {
            outbound = GetChildrenOutbounds(outbound, referencedX, DataType.Real, "Correlation");
        }

        if (CorrelationModel.CorrelationType is CorrelationType.CorrelationSigValues or CorrelationType.PartialCorrelation
            or CorrelationType.HeterogenousCorrelation)
        {
            outbound = GetChildrenOutbounds(outbound, referencedX, DataType.String, "P-Values");
        }

        if (CorrelationModel.CorrelationType is CorrelationType.PartialCorrelation)
        {
            outbound = GetChildrenOutbounds(outbound, referencedX, DataType.Real, "Statistics");
        }

        if (CorrelationModel.CorrelationType is CorrelationType.HeterogenousCorrelation)
        {
            outbound = GetChildrenOutbounds(outbound, referencedX, DataType.Real, "Standard Errors");
        }

        outbound.AddElement("HtmlText", DataType.String);
        meta.Referenced.Add(outbound);

        return meta;
    }

    /// <summary>
    /// Appends the table to newReference and returns that same instance, so each reassignment in
    /// AddOutbound keeps the original Output object.
    /// </summary>
    private MetaObject GetChildrenOutbounds(MetaObject newReference, MetaObject referencedX, DataType type, string parameterString)
    {
        var htmlMeta = new MetaObject(parameterString);
        htmlMeta.AddElement("Variables", DataType.String);
        foreach (var field in referencedX.Elements)
        {
            htmlMeta.AddElement(field.Name, type);
        }

        newReference.Children.Add(htmlMeta);

        return newReference;
    }

}
