/*
 * Adapts the shared grouping processor to an AggregateMapper. Fields of the first mapping set
 * whose aggregate function is None form the group key, taken by their destination index. Each
 * group's record is built from the mapper and the context.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class AggregateMapProcessor : AggregateMapProcessorBase
{
    private readonly AggregateMapper Mapper;

    public AggregateMapProcessor(AggregateMapper mapper)
    {
        Mapper = mapper;
    }

    protected override int[] GetGroupByColumnIndexes()
    {
        var indexes = new List<int>();
        foreach (FieldMapperBase fieldMapper in Mapper.MappingSets[0].FieldMappers)
        {
            if (fieldMapper.AggregateFunction == AggregateMapFunctionType.None)
                indexes.Add(fieldMapper.DestinationFieldIndex);
        }

        return indexes.ToArray();
    }

    protected override AggregateRecord CreateRecord()
    {
        return new AggregateRecord(Mapper, Context);
    }
}
