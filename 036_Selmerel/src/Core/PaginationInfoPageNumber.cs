/*
 * Page-number paging settings: reports the PageNumber pattern and adds start and end page numbers
 * and the name of the page parameter.
 */
namespace Selmerel.Core
{
    public class PaginationInfoPageNumber : PaginationInfoBase
    {
        public PaginationInfoPageNumber()
        {
        }

        public PaginationInfoPageNumber(IPaginationInfo paginationInfo) : base(paginationInfo)
        {
        }

        public override RestPaginationPattern RestPaginationPattern => RestPaginationPattern.PageNumber;

        public long StartPageNumber { get; set; }

        public long EndPageNumber { get; set; }

        public string PageNumberParameterName { get; set; }
    }
}
