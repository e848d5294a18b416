/*
 * Two-member enum naming copy behaviours: Always (0, the default) and PreserveNewest.
 */
namespace Selmerel.Core.VSProject;

public enum CopyActionType
{
    Always,
    PreserveNewest
}
