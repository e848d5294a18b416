/*
 * Sort-aware action whose sort optimization can be switched on or off.
 */
namespace Selmerel.Transfer
{
    public interface ICanControlSortOptimization : INeedsInplaceSorting, IRequiresOrderedInput
    {
        bool EnableSortOptimization { get; set; }
    }
}
