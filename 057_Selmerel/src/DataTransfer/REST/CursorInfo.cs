/*
 * Builds the paging cursor for one API request from the runtime context. The page size is stored
 * first, and then a next cursor is made from the context's first request key and that page size.
 * The query's cursor value is passed when the request carries one, and null otherwise.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

public class CursorInfo
{
    public int PageSize { get; set; }

    public ApiCursor Cursor { get; private set; }

    public CursorInfo(ApiRuntimeContext context, int pageSize)
    {
        Cursor = null;
        PageSize = pageSize;
        // PageSize must be assigned before BuildInfo runs, because BuildInfo passes it to
        // ApiCursor.CreateNextCursor.
        BuildInfo(context);
    }

    private void BuildInfo(ApiRuntimeContext context)

    {
        if (context.QueryParameters.HasCursorParameter)
        {
            var cursorValue = context.QueryParameters.CursorValue;

            Cursor = ApiCursor.CreateNextCursor(context.FirstRequestKey, PageSize, cursorValue);

            return;
        }
        
        Cursor = ApiCursor.CreateNextCursor(context.FirstRequestKey, PageSize, null);
    }
}
