/*
 * Builds JSON text by reusing the JSON parser's layout handling and adjusting object paths before
 * the base layout lookup.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("JsonBuilder")]
    [PreviousType(typeof(DataflowItemDataJsonBuilder), typeof(ParserConverter5To6), false, ForceConversion = true)]
    public class DataflowItemDataJsonBuilder : DataflowItemDataJsonParser, IDataTextBuilder
    {
        public override TextOperationType TextOperationType => TextOperationType.Build;

        public override BaseLayout GetLayout(string objectPath)
        {
            // A layout named "Input" drops the path's first node; any other name drops the node at
            // index 1 instead, so paths of the same shape resolve against different levels.
            return Layout.Name == "Input" ? 
                base.GetLayout(objectPath.RemoveFirstNode()) :
                base.GetLayout(objectPath.RemoveNode(1));
        }
    }
}
