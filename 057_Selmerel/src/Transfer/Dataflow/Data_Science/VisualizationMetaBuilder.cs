/*
 * Describes the output of a step previewed as a graph: an "Output" object with one Graph child
 * holding a single Model_Graph element. Output is appended to the referenced list after the input
 * that the base class added.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow.Data_Science;

public class VisualizationMetaBuilder : MetaBuilderBase
{
    public VisualizationMetaBuilder(DataflowItemDataMultiGroupTransformation itemData) : base(itemData)
    {
    }

    public override MetaObject AddOutbound(MetaObject meta)
    {
        AddVisualizeMeta(meta);
        return meta;
    }

    private void AddVisualizeMeta(MetaObject meta)
    {
        MetaObject val = new MetaObject("Output");
        AddGraphsCollection(val);
        ((NamedObjectList<MetaBase<MetaElement>>)(object)meta.Referenced).Add((MetaBase<MetaElement>)(object)val);
    }

    /// <summary>
    /// Static because it works only on the object passed in and never reads ItemData.
    /// </summary>
    private static void AddGraphsCollection(MetaObject Output)
    {
        MetaObject val = new MetaObject("Graph");
        val.AddElement("Model_Graph", (DataType)8, null);
        ((NamedObjectList<MetaBase<MetaElement>>)(object)Output.Children).Add((MetaBase<MetaElement>)(object)val);
    }
}
