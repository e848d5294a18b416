/*
 * Abstract shared base for the cursor and next-URL paging settings, adding no members.
 */
namespace Selmerel.Core
{
    public abstract class PaginationInfoServerBase : PaginationInfoBase
    {
        public PaginationInfoServerBase()
        {
        }

        public PaginationInfoServerBase(IPaginationInfo paginationInfo) : base(paginationInfo)
        {
        }
    }
}
