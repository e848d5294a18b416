/*
 * Mirrors the R script item's own result layout: one Output object whose elements copy, in order,
 * the name and data type of each field in the R item's layout.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class RTransformationMetaBuilder(DataflowItemDataMultiGroupTransformation itemData)
    : MetaBuilderBase(itemData)
{
    private DataflowItemDataRScript RTransformation => (DataflowItemDataRScript)ItemData;

    public override MetaObject AddOutbound(MetaObject meta)
    {
        var output = new MetaObject("Output");

        // An empty layout gives an Output object with no elements.
        for (int i = 0; i < RTransformation.DataflowItemDataR.Layout.Fields.Count; i++)
        {
            output.AddElement(
                RTransformation.DataflowItemDataR.Layout.Fields[i].Name,
                RTransformation.DataflowItemDataR.Layout.Fields[i].DataType
            );
        }

        meta.Referenced.Add(output);
        return meta;
    }
}
