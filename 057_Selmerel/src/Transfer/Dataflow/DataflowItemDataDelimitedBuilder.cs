/*
 * Reuses the delimited parser's layout, delimiters and validation unchanged, overriding only the
 * reported text operation so the item builds delimited text instead of parsing it.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("DelimitedBuilder")]
    [PreviousType(typeof(DataflowItemDataDelimitedBuilder), typeof(ParserConverter5To6), false, ForceConversion = true)]
    public class DataflowItemDataDelimitedBuilder : DataflowItemDataDelimitedParser, IDataTextBuilder
    {
        public override TextOperationType TextOperationType => TextOperationType.Build;
    }
}
