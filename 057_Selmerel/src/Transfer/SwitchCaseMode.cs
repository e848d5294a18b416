/*
 * Switch case modes: Basic, which is zero and the default, or Enhanced.
 */
namespace Selmerel.Transfer
{
    public enum SwitchCaseMode
    {
        Basic,
        Enhanced
    }
}
