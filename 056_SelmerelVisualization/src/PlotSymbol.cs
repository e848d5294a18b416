/*
 * Plot marker symbols; lowercase member names pair with capitalized EnumDescription labels.
 */
using Selmerel.Core;

namespace Selmerel.Visualization;

public enum PlotSymbol
{
    [EnumDescription("Circle")]
    circle,
    [EnumDescription("Rectangle")]
    rect,
    [EnumDescription("Triangle")]
    triangle,
    [EnumDescription("Diamond")]
    diamond
}
