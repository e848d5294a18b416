/*
 * Selects whether an operation applies to the logical side, the physical side, or both.
 */
namespace Selmerel.TransferFlowUI
{
    public enum ApplyType
    {
        Logical,
        Physical,
        Both
    }
}
