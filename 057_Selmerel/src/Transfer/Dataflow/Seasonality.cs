/*
 * Additive or multiplicative seasonality, each with a capitalised EnumDescription text.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum Seasonality
    {
        [EnumDescription("Additive")]
        additive,

        [EnumDescription("Multiplicative")]
        multiplicative,
    }
}
