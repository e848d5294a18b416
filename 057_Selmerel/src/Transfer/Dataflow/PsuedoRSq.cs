/*
 * Pseudo R-squared choices; CoxAndSnell displays as Cox and Snell (ML), and McFadden is the
 * default.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum PsuedoRSq
    {
        [EnumDescription("McFadden")]
        McFadden,
        [EnumDescription("Cox and Snell (ML)")]
        CoxAndSnell,
        [EnumDescription("Nagelkerke")]
        Nagelkerke

    }
}
