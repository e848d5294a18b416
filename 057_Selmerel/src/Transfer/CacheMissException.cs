/*
 * Exception for a cache miss; it only passes its message on to TransferException.
 */
namespace Selmerel.Transfer;

public class CacheMissException(string msg) : TransferException(msg)
{
}
