/*
 * Fitting method ML, CSS or CSSML, where CSSML is labelled CSS-ML for display.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum FittingMethod
    {
        [EnumDescription("ML")]
        ML,
        [EnumDescription("CSS")]
        CSS,
        [EnumDescription("CSS-ML")]
        CSSML
    }
}
