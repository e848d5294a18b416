/*
 * Rule validity: Valid is zero and the default, and Invalid is one.
 */
namespace Selmerel.Transfer
{
    public enum RuleStatus
    {
        Valid,
        Invalid
    }
}
