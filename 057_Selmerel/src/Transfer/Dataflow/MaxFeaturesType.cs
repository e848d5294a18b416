/*
 * Lowercase feature-count options; log2 is labelled simply Log, and none is a member, not a null.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum MaxFeaturesType
    {
        [EnumDescription("Square root")]
        sqrt,
        [EnumDescription("Log")]
        log2,
        [EnumDescription("None")]
        none,
    }
}
