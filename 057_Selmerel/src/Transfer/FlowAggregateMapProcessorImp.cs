/*
 * Supplies grouping details from an AggregateMapperLayout to the shared grouping processor, with
 * case sensitivity chosen by the caller.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class FlowAggregateMapProcessorImp : AggregateMapProcessorBase
{
    private readonly AggregateMapperLayout Layout;

    public FlowAggregateMapProcessorImp(AggregateMapperLayout meta, bool isCaseSensitive, IFlowRuntimeContext context)
    {
        Layout = meta;
        IsCaseSensitive = isCaseSensitive;
        Context = context;
    }

    protected override int[] GetGroupByColumnIndexes()
    {
        var indexes = new List<int>();
        for (int i = 0; i < Layout.Fields.Count; i++)
        {
            var field = (AggregateMapperField)Layout.Fields[i];
            // Fields whose function is None are group-by fields, and their position in the layout
            // is used as the record index. For example, None at positions 0 and 2 gives the key
            // indexes [0, 2].
            if (field.AggregateFunction == AggregateMapFunctionType.None)
                indexes.Add(i);
        }
        return indexes.ToArray();
    }

    protected override AggregateRecord CreateRecord()
    {
        return new AggregateRecord(Layout, Context);
    }


}
