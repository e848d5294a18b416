/*
 * Builds the output schema of a decision tree step as two referenced objects. Output holds a
 * Model_Metrics table, and Diagnostics holds an Advance_Diagnostics table of per-dataset
 * classification figures. GetMeta reads that schema back through the item's OutboundMeta.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class DecisionTreeMetaBuilder : MetaBuilderBase, IHasAdvancedDiagnostics
{
    public DecisionTreeMetaBuilder(DataflowItemDataMultiGroupTransformation itemData) : base(itemData)
    {
    }

    private DataflowItemDataDecisionTree DecisionTree => (DataflowItemDataDecisionTree)ItemData;

    public IMetaObject GetMeta()
    {
        // Index 1 is the Diagnostics object, the second one AddOutbound adds, and its first child
        // is the Advance_Diagnostics table. This holds only while the outbound meta comes from
        // this builder with that order.
        IMetaObject htmlOutbound = DecisionTree.OutboundMeta.Referenced[1];
        IMetaObject metaChild = htmlOutbound.Children[0];
        return metaChild;
    }

    public override MetaObject AddOutbound(MetaObject meta)
    {
        var outbound = new MetaObject("Output");
        outbound.Children.Add(GetDecisionTreeMetrics());

        var diagnostics = new MetaObject("Diagnostics");
        diagnostics.Children.Add(GetAdvancedMetrics());

        meta.Referenced.Add(outbound);
        meta.Referenced.Add(diagnostics);

        return meta;
    }

    private MetaObject GetAdvancedMetrics()
    {
        var meta = new MetaObject("Advance_Diagnostics");
        meta.AddElement("Dataset", DataType.String);
        meta.AddElement("Observations", DataType.Integer);
        meta.AddElement("Accuracy", DataType.Real);
        meta.AddElement("Error-Rate", DataType.Real);
        meta.AddElement("Precision", DataType.Real);
        meta.AddElement("Recall", DataType.Real);
        meta.AddElement("F1", DataType.Real);
        return meta;
    }

    private MetaObject GetDecisionTreeMetrics()
    {
        var meta = new MetaObject("Model_Metrics");
        meta.AddElement("Accuracy", DataType.Real);
        meta.AddElement("HammingLoss", DataType.Real);
        meta.AddElement("JaccardScore", DataType.Real);
        meta.AddElement("MathewsCorrecoef", DataType.Real);
        meta.AddElement("Recall", DataType.Real);
        meta.AddElement("f1", DataType.Real);
        return meta;
    }

}
