/*
 * Builds XML text from records by reusing the XML parser item with TextOperationType set to Build;
 * no elements can be added through the designer.
 */
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("XmlBuilder")]
    [PreviousType(typeof(DataflowItemDataXmlBuilder), typeof(ParserConverter5To6), ForceConversion = true)]
    public class DataflowItemDataXmlBuilder : DataflowItemDataXmlParser, IDataTextBuilder
    {
        public override TextOperationType TextOperationType => TextOperationType.Build;

        public override bool CanAddElement(string objectPath)
        {
            return false;
        }
    }
}
