/*
 * Input order a step needs: none, the prior step's sequence, or sorted.
 */
namespace Selmerel.Transfer
{
    public enum InputOrderType
    {
        None = 0,
        MaintainPriorStepSequence = 1,
        Sorted = 2
    }
}
