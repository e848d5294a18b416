/*
 * A version-control item that also carries a conflict kind and message.
 */
namespace Selmerel.Core.Versioning
{
    public class VcConflict : VcItem
    {
        public string Message { get; set; }

        public ConflictType ConflictType { get; set; }
    }
}
