using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow.Data_Science
{
    /// <summary>
    /// Builds the contingency table output: one "Data" child per combination with a frequency, plus
    /// HTML text.
    /// </summary>
    internal class ContingencyTableMetaBuilder : MetaBuilderBase
    {
        //Local DataflowItemData.
        private DataflowItemDataContingencyTable ContingencyModel => (DataflowItemDataContingencyTable)ItemData;

        /// <summary>
        ///  Initializes a new Instance of ContingencyTableMetaBuilder
        /// </summary>
        /// <param name="itemData"></param>
        public ContingencyTableMetaBuilder(DataflowItemDataMultiGroupTransformation itemData) : base(itemData) { }

        /// <summary>
        /// Adds the Output of a DataflowItem Meta to the ContingencyTable
        /// </summary>
        /// <param name="meta"></param>
        /// <returns></returns>
        public override MetaObject AddOutbound(MetaObject meta)
        {
            // Used only to read the layout's element names, which become string columns.
            var chartPoints = new MetaObject(MetaObjectBuilder.Build(ContingencyModel.Layout.Meta), "Output");

            //Referenced Output Object Creation
            var inbound = new MetaObject("Output");

            //Children Output Object Creation
            var output = new MetaObject("Data");
            output.AddElement("ID");

            foreach (var element in chartPoints.Elements)
                output.AddElement(element.Name, DataType.String);
            // Added after the layout columns, so Frequency is always the last element.
            output.AddElement("Frequency", DataType.Integer);

            //Add Element to Inbound Meta children
            inbound.Children.Add(output);

            //Add HTML Text
            inbound.AddElement("HtmlText", DataType.String);

            //Add Inbound to Referenced.
            meta.Referenced.Add(inbound);
            return meta;
        }
    }
}
