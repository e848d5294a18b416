/*
 * Buffers response records and releases them one page at a time while more than a page is held.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Server;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.Dataflow;

public class PaginatedResponseBag : ResponseBag
{
	private readonly int PageSize;

	public PaginatedResponseBag(int pageSize)
	{
		PageSize = pageSize;
	}

	public override IEnumerable<RecordObject> GetRecords()
	{
		if (!CanHandleRanges()) return Records;

		return Records.Take(PageSize);
	}

	public override void ClearReleased()
	{
		if (CanHandleRanges())
		{
			Records.RemoveRange(0, PageSize);
			
			return;
		}

		Records.Clear();
	}

	/// <summary>
	/// Strictly greater: with PageSize 10, 25 records go out as 10, 10, then the last 5 together.
	/// </summary>
	private bool CanHandleRanges()
	{
		return Records.Count > PageSize;
	}
}
