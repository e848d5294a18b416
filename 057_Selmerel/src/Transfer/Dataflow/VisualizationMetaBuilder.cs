/*
 * Describes the output of an item previewed as a visualization: an Output object with a
 * Model_Graph table, plus a ModelInfo table when the item implements ISupportsModelInfo. The
 * inbound layout is still added by the base class.
 */
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

public class VisualizationMetaBuilder(DataflowItemDataMultiGroupTransformation itemData)
    : MetaBuilderBase(itemData)
{
    public override MetaObject AddOutbound(MetaObject meta)
    {
        AddVisualizeMeta(meta);

        return meta;
    }

    private void AddVisualizeMeta(MetaObject meta)
    {
        var output = new MetaObject("Output");

        AddGraphsCollection(output);

        meta.Referenced.Add(output);
    }

    private void AddGraphsCollection(MetaObject output)
    {
        output.Children.Add(CreateMetaObject("Graph", "Model_Graph"));
        if (ItemData is ISupportsModelInfo)
        {
            output.Children.Add(CreateMetaObject("ModelInfo", "ModelInfo"));
        }
    }

    /// <summary>
    /// Each table built here has one String element, named by the second argument.
    /// </summary>
    private static MetaObject CreateMetaObject(string metaName, string elementName)
    {
        var meta = new MetaObject(metaName);
        meta.AddElement(elementName, DataType.String);
        return meta;
    }
}
