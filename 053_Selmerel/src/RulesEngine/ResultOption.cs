/*
 * Picks which results to return: failed, passed or all; ReturnFailed is zero.
 */
namespace Selmerel.RulesEngine
{
    public enum ResultOption
    {
        ReturnFailed = 0,
        ReturnPassed = 1,
        ReturnAll = 2,
    }
}
