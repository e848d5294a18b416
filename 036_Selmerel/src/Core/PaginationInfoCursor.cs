/*
 * Cursor paging settings: reports the Cursor pattern and adds a cursor parameter name and a
 * received-value path to the values copied from an IPaginationInfo.
 */
using System.Xml.Serialization;

namespace Selmerel.Core
{
    public class PaginationInfoCursor : PaginationInfoServerBase
    {
        public PaginationInfoCursor()
        {
        }

        public PaginationInfoCursor(IPaginationInfo paginationInfo) : base(paginationInfo)
        {
        }

        public string CursorParameterName { get; set; }

        public string CursorRecievedParameterPath { get; set; }

        public override RestPaginationPattern RestPaginationPattern => RestPaginationPattern.Cursor;
    }
}
