/*
 * Kind of leaked resource; Unknown is 0, the default.
 */
namespace Selmerel.Core
{
    public enum LeakedResourceType
    {
        Unknown,
        TempFile,
        Processor,
        Stream
    }
}
