/*
 * Flow item data that reports, as a MetaUsage value, how a given object path string is used.
 */
namespace Selmerel.Transfer
{
    public interface IFlowItemDataWithAnyMeta : IFlowItemData
    {
        MetaUsage GetPathUsage(string objectPath);
    }
}
