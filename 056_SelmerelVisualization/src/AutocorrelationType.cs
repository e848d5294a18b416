/*
 * Lists autocorrelation variants; three members carry EnumDescription text, while Unscaled has
 * none.
 */
using Selmerel.Core;
namespace Selmerel.Visualization;

public enum AutocorrelationType
{
    [EnumDescription("Correlation")]
    correlation,
    [EnumDescription("Covariance")]
    covariance,
    [EnumDescription("Partial")]
    partial,
    Unscaled

}
