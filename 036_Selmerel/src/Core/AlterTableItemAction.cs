/*
 * Table alteration actions, numbered from None at 0 onward.
 */
namespace Selmerel.Core
{
    public enum AlterTableItemAction
    {
        None,
        Add,
        Modify,
        Drop,
        Rename
    }
}
