/*
 * Holds AQL capability flags; every flag defaults to true except ChildrenInWhere, which starts
 * false until it is set.
 */
namespace Selmerel.Core;

public class AqlProperties
{
    public bool ChildrenInWhere { get; set; }
    public bool ExpressionsInSelect { get; set; } = true;
    public bool ExpressionsInOrderBy { get; set; } = true;
    public bool ExpressionsInGroupBy { get; set; } = true;
    public bool SupportsGroupBy { get; set; } = true;
    public bool ChildrenInSelect { get; set; } = true;
    public bool EnclosedNames { get; set; } = true;
}
