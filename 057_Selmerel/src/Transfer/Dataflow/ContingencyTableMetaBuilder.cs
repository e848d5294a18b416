/*
 * Builds the output schema of a contingency table step. The item's layout is turned into text and
 * parsed into a meta object, and its category fields become string columns between an integer ID
 * and a Frequency column in a Data child. An HtmlText element sits beside that child.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class ContingencyTableMetaBuilder : MetaBuilderBase
{
    public ContingencyTableMetaBuilder(DataflowItemDataMultiGroupTransformation itemData) : base(itemData)
    {
    }

    private DataflowItemDataContingencyTable ContingencyModel => (DataflowItemDataContingencyTable)ItemData;

    public override MetaObject AddOutbound(MetaObject meta)
    {
        var text = MetaObjectBuilder.Build(ContingencyModel.Layout.Meta);
        var categories = new MetaObject(text, "Output");

        var outbound = new MetaObject("Output");
        var table = new MetaObject("Data");
        table.AddElement("ID", DataType.Integer);

        foreach (var category in categories.Elements)
        {
            table.AddElement(category.Name, DataType.String);
        }

        table.AddElement("Frequency", DataType.Any);

        outbound.Children.Add(table);
        outbound.AddElement("HtmlText", DataType.String);
        meta.Referenced.Add(outbound);

        return meta;
    }
}
