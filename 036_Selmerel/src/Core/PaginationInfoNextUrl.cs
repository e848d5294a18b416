/*
 * Next-URL paging settings: reports the NextUrl pattern and adds the path of the received next URL
 * to the shared values.
 */
namespace Selmerel.Core
{
    public class PaginationInfoNextUrl : PaginationInfoServerBase
    {
        public PaginationInfoNextUrl()
        {
        }

        public PaginationInfoNextUrl(IPaginationInfo paginationInfo) : base(paginationInfo)
        {
        }

        public string NextUrlReceivedParameterPath { get; set; }

        public override RestPaginationPattern RestPaginationPattern => RestPaginationPattern.NextUrl;
    }
}
