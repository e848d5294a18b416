/*
 * Lifecycle states of a chain item, where NotInitialized is the default.
 */
namespace Selmerel.Transfer;

public enum ChainItemStatus
{
    NotInitialized,
    InitializedSuccessfully,
    InitializationFailed,
    Terminated
}
