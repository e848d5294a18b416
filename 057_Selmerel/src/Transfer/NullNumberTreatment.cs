/*
 * Internal option for null numbers: None, the default, or WriteAsZero.
 */
namespace Selmerel.Transfer
{
    internal enum NullNumberTreatment
    {
        None,
        WriteAsZero
    }
}
