/*
 * Norm used for normalization: L1, L2 or Max, each labelled by EnumDescription.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum NormalizationTechnique
    {
        [EnumDescription("L1")]
        L1,
        [EnumDescription("L2")]
        L2,
        [EnumDescription("Max")]
        Max
    }
}
