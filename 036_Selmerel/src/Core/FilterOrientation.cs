/*
 * Picks the Begin or End side for a filter.
 */
using Selmerel.Core;
namespace Selmerel.Core;
public enum FilterOrientation
{
    Begin,
    End,

}
