/*
 * Ranks document priority; descriptions give the lowercase text form of each level.
 */
namespace Selmerel.Core;

public enum DocumentPriority
{
    [EnumDescription("low")] Low,
    [EnumDescription("normal")] Normal,
    [EnumDescription("high")] High,
    [EnumDescription("urgent")] Urgent
}
