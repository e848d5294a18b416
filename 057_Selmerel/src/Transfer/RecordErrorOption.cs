/*
 * Record error handling; RunEntireTransfer is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum RecordErrorOption
    {
        RunEntireTransfer,
        StopAfterSpecifiedErrors
    }
}
