/*
 * Base type for the builders that produce the default record for an empty response. Each builder
 * keeps the REST response action it reads its model and layouts from.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

public abstract class EmptyResponseInfoBuilder
{
    protected readonly DataflowItemDataRestResponse _RestResponseInstance;
    public abstract RecordObject GetDefaultResponse();

    public EmptyResponseInfoBuilder(DataflowItemDataRestResponse RestResponseInstance)
    {
        _RestResponseInstance = RestResponseInstance;
    }
}
