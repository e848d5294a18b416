/*
 * Internal reader task states: Read, which is zero and the default, or Processed.
 */
namespace Selmerel.Transfer
{
    internal enum ReaderTaskStatus
    {
        Read,
        Processed
    }
}
