/*
 * Offset paging settings that report the Offset pattern and track a current Offset beside its
 * starting value.
 */
namespace Selmerel.Core
{
    public class PaginationInfoOffset : PaginationInfoBase
    {
        private long _InitialOffset;

        public PaginationInfoOffset()
        {
        }

        public PaginationInfoOffset(IPaginationInfo paginationInfo) : base(paginationInfo)
        {
        }

        public override RestPaginationPattern RestPaginationPattern => RestPaginationPattern.Offset;

        public long Offset { get; set; }

        public long InitialOffset
        {
            get => _InitialOffset;
            // Setting InitialOffset also resets Offset to it, so InitialOffset = 100 makes Offset
            // 100.
            set
            {
                _InitialOffset = value;
                Offset = value;
            }
        }

        public string OffsetParameterName { get; set; }
    }
}
