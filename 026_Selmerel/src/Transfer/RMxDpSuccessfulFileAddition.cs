/*
 * Two-valued outcome of a file addition: Successful or Failed.
 */
namespace Selmerel.Transfer
{
    public enum RMxDpSuccessfulFileAddition
    {
        Successful,
        Failed
    }
}
