/*
 * Splits buffered records into pages. Each read returns at most one page, and clearing removes
 * only that page while more records than a page are still buffered.
 */
using Selmerel.Transfer;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.DataTransfer.REST
{
    public class PaginatedResponseBag : ResponseBag
    {
        private readonly int PageSize;

        public PaginatedResponseBag(int pageSize)
        {
            PageSize = pageSize;
        }

        /// <summary>
        /// Example with PageSize 50 and 120 records: GetRecords returns 50 and ClearReleased leaves
        /// 70. With 50 or fewer records, all of them are returned and then cleared.
        /// </summary>
        public override IEnumerable<RecordObject> GetRecords()
        {
            if (!CanHandleRanges())
            {
                return Records;
            }

            return Records.Take(PageSize);
        }

        public override void ClearReleased()
        {
            if (CanHandleRanges())
            {
                Records.RemoveRange(0, PageSize);
            }
            else
            {
                Records.Clear();
            }
        }

        private bool CanHandleRanges()
        {
            return Records.Count > PageSize;
        }
    }
}
