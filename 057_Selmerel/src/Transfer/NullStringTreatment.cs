/*
 * Internal option for null strings; None is zero and the default.
 */
namespace Selmerel.Transfer
{
    internal enum NullStringTreatment
    {
        None,
        UseNullText,
        WriteEmptyString
    }
}
