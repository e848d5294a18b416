/*
 * Configuration entry actions, with Modified at 0 and Deleted at 1.
 */
namespace Selmerel.Core
{
    public enum ConfigInfoAction
    {
        Modified,
        Deleted
    }
}
