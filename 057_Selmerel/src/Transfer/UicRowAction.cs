/*
 * Row actions: Add, the default, Replace, or Delete.
 */
namespace Selmerel.Transfer
{
    public enum UicRowAction
    {
        Add,
        Replace,
        Delete
    }
}
