/*
 * Kinds of version-control conflict, with WritableFile as the default value 0.
 */
namespace Selmerel.Core.Versioning
{
    public enum ConflictType
    {
        WritableFile = 0,
        Version = 1,
    }
}
