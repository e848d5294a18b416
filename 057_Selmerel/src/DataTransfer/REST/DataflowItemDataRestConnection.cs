/*
 * A dataflow item whose template type is always Resource; it adds no settings.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST;

public class DataflowItemDataRestConnection : DataflowItemDataBase
{
    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Resource;
}
