/*
 * Options that describe how an object is added, read-only after initialization.
 */
namespace Selmerel.Transfer
{
    public class AddObjectOptions
    {
        public bool IsCollection { get; init; }

        public bool IsRecursive { get; init; }

        public string NamePrefix { get; init; }

        public string NewName { get; init; }
    }
}
