/*
 * Builds an ApiCursor for a paginated request from the context's first-request key and the page
 * size. It passes the cursor query value when one is present and null otherwise.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class CursorInfo
{
	public ApiCursor Cursor { get; private set; }

	public int PageSize { get; set; }

	public CursorInfo(ApiRuntimeContext context, int pageSize)
	{
		Cursor = null;
		// PageSize must be set before BuildInfo runs, because BuildInfo reads it.
		PageSize = pageSize;
		BuildInfo(context);
	}

	private void BuildInfo(ApiRuntimeContext context)
	{
		if (context.QueryParameters.HasCursorParameter)
		{
			string cursorValue = context.QueryParameters.CursorValue;
			Cursor = ApiCursor.CreateNextCursor(context.FirstRequestKey, PageSize, cursorValue);
		}
		else
		{
			Cursor = ApiCursor.CreateNextCursor(context.FirstRequestKey, PageSize, null);
		}
	}
}
