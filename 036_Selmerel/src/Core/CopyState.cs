/*
 * Copy states numbered from None at 0 to Canceled at 4.
 */
namespace Selmerel.Core
{
    public enum CopyState
    {
        None,
        Running,
        Completed,
        Error,
        Canceled
    }
}
