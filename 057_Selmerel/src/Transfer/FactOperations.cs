/*
 * How facts are treated, displayed as Merge into Parent Fact, Treat as Separate Fact or None.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public enum FactOperations
{
    [EnumDescription("Merge into Parent Fact")]
    MergeIntoParentFact,
    [EnumDescription("Treat as Separate Fact")]
    TreatThemAsSeparateFact,
    [EnumDescription("None")]
    None
}
