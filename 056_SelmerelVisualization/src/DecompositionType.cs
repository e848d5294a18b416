/*
 * Two decomposition kinds, each tagged with an EnumDescription label.
 */
using Selmerel.Core;
namespace Selmerel.Visualization;

public enum DecompositionType
{
    [EnumDescription("Additive")]
    additive,
    [EnumDescription("Multiplicative")]
    multiplicative
}
