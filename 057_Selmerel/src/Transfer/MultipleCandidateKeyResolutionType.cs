/*
 * Strategies for choosing among multiple candidate keys; None is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum MultipleCandidateKeyResolutionType
    {
        None,
        HighestUniqueness,
        NonNullable,
        AttributeMeetsCondition,
        HasSpecifiedDataType,
        AskAI,
        ContainsEntityName
    }
}
