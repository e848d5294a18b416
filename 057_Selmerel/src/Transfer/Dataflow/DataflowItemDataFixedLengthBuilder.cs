/*
 * Inherits the fixed-length parser's layout and field settings, changing only the reported
 * operation so this item produces fixed-length text from records.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("FixedLengthBuilder")]
    [PreviousType(typeof(DataflowItemDataFixedLengthBuilder), typeof(ParserConverter5To6), false, ForceConversion = true)]
    public class DataflowItemDataFixedLengthBuilder : DataflowItemDataFixedLengthParser, IDataTextBuilder
    {
        public override TextOperationType TextOperationType => TextOperationType.Build;
    }
}
